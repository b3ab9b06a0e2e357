/*
 * Holds multiple-choice questions and cycles through them in random order while counting correct
 * answers. Each Question stores its correct choice first and then shuffles, so answers are checked
 * by position in the shuffled list. The Quiz singleton takes its questions from GameDataManager.
 * GetQuestion hands out the head of the unanswered list, and ProcessAnswer, which must follow it,
 * scores that question and moves it to the answered list.
 */
using System.Collections.Generic;

public class Question
{
	public Question(string question_text, string choice1, string choice2, string choice3)
	{
		this.question_text = question_text;
		this.choices = new List<Choice>();
		this.choices.Add(new Choice { text = choice1, is_correct = true });
		this.choices.Add(new Choice { text = choice2, is_correct = false });
		this.choices.Add(new Choice { text = choice3, is_correct = false });
		this.Reshuffle();
	}

	public string question_text { get; set; }

	public List<Choice> choices { get; set; }

	public void Reshuffle()
	{
		this.choices.Shuffle();
	}

	public bool CheckAnswer(int answer)
	{
		return this.choices[answer].is_correct;
	}
}

public class Quiz
{
	private static Quiz instance;
	private List<Question> questions;
	private List<Question> answeredQuestions;
	private Question currentQuestion;
	private const bool SUPPRESS_SHUFFLE = false;

	public Quiz()
	{
		this.questions = GameDataManager.Instance.GetQuizQuestions();
		this.questions.Shuffle();
		this.answeredQuestions = new List<Question>();
		this.Score = 0;
	}

	public int Score { get; set; }

	public static Quiz Instance
	{
		get
		{
			if (instance == null)
				instance = new Quiz();
			return instance;
		}
	}

	public Question GetQuestion()
	{
		if (this.questions.Count <= 0)
		{
			// Once every question is answered, the two lists trade places and the full set is
			// reshuffled for another round.
			List<Question> answered = this.answeredQuestions;
			this.answeredQuestions = this.questions;
			this.questions = answered;
			
			this.questions.Shuffle();
		}
		this.currentQuestion = this.questions[0];
		return this.currentQuestion;
	}

	public bool ProcessAnswer(int answer)
	{
		bool result = this.currentQuestion.CheckAnswer(answer);
		if (result)
			this.Score += 1;
		this.questions.Remove(this.currentQuestion);
		this.answeredQuestions.Add(this.currentQuestion);
		return result;
	}

	public void Reset()
	{
		// Clears only the score; which questions count as answered stays as it is.
		this.Score = 0;
	}

	~Quiz()
	{
	}
}
