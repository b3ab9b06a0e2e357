namespace PowerUp
{
	/// <summary>
	/// A power-up earned in the quiz and chosen before a run; Apply gets what it acts on.
	/// </summary>
	public interface IPowerUp
	{
		string PuName { get; }

		string PuDescription { get; }

		bool IsConsumable { get; }

		int NumTriggerQuestions { get; }

		void Apply(params object[] list);
	}
}
