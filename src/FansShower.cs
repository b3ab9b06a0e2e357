/*
 * Shows fan renderers according to the saved Education attribute; Reset re-shows the object and
 * reapplies that count.
 */
using UnityEngine;

public class FansShower : MonoBehaviour
{
	private int Fanlevel = 1;
	
	public Renderer[] fans = new Renderer[9];

	private void Start ()
	{
		Attributes attributes = Settings.Instance.LoadAttributes();
		Fanlevel = Mathf.FloorToInt(attributes.Education);
		UpdateFans();
	}

    private void UpdateFans()
    {
        for(int i = 0; i < fans.Length; i++)
        {
            fans[i].enabled = false;
        }

        // Fanlevel n enables the first n-1 fans: Education 3.7 floors to 3 and shows fans 0 and 1,
        // and level 1 or less shows none.
        for(int i = 1; i < Fanlevel; i++)
        {
            fans[i - 1].enabled = true;
        }
    }

    public void Reset()
    {
        gameObject.SetActiveRecursively(true);
        UpdateFans();
    }

    public void Disable()
    {
        gameObject.SetActiveRecursively(false);
    }
}
