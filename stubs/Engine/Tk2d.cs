// Stand-in for 2D Toolkit (tk2d): sprites with ids from one shared name table, text meshes and buttons (nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	static readonly List<string> spriteNames = new List<string>();

	public int spriteId;
	public Color color = Color.white;

	// The same name always gives the same id; ids are handed out in order of first use.
	public int GetSpriteIdByName(string name)
	{
		lock (spriteNames)
		{
			int id = spriteNames.IndexOf(name);
			if (id < 0) { id = spriteNames.Count; spriteNames.Add(name); }
			return id;
		}
	}

	public string CurrentSpriteName
	{
		get { lock (spriteNames) return spriteId >= 0 && spriteId < spriteNames.Count ? spriteNames[spriteId] : "#" + spriteId; }
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
	public float borderLeft, borderRight, borderTop, borderBottom;

	public void SetBorder(float left, float bottom, float right, float top)
	{
		borderLeft = left; borderBottom = bottom; borderRight = right; borderTop = top;
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public void Commit() { }
}

public class tk2dButton : MonoBehaviour
{
	public GameObject targetObject;
	public string messageName = "";

	// Called by the host when the player presses the button.
	public virtual void Press()
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		if (targetObject != null && !string.IsNullOrEmpty(messageName)) targetObject.SendMessage(messageName);
	}
}
