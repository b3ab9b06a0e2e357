/*
 * One highscore line whose name, rank and score meshes are found in Awake through the children
 * "Name", "Nr" and "Points". SetRow writes and commits all three.
 */
using UnityEngine;

public class BlackboardRow : MonoBehaviour
{
	public tk2dTextMesh nickname;
	public tk2dTextMesh rank;
	public tk2dTextMesh score;

	// Use this for initialization
	void Awake()
	{
		nickname = transform.Find("Name").GetComponent<tk2dTextMesh>();
		rank = transform.Find("Nr").GetComponent<tk2dTextMesh>();
		score = transform.Find("Points").GetComponent<tk2dTextMesh>();
		CleanRow();
	}

	void OnDestroy()
	{
		nickname = null;
		rank = null;
		score = null;
	}

	public void SetRow(string nickname, int rank, int score)
	{
		this.nickname.text = nickname; 
		this.nickname.Commit();

		this.rank.text = rank.ToString();
		this.rank.Commit();

		this.score.text = score.ToString();
		this.score.Commit();
	}

	/// <summary>
	/// Awake calls this, so each row starts blank.
	/// </summary>
	public void CleanRow()
	{
		nickname.text = string.Empty; 
		rank.text = string.Empty; 
		score.text = string.Empty; 
		nickname.Commit();
		rank.Commit();
		score.Commit();
	}
}
