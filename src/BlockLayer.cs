using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Block layers form a stack: each new one registers itself in Awake, and Remove takes away the
/// newest.
/// </summary>
public class BlockLayer : MonoBehaviour {

	/// <summary>
	/// Static, so the list outlives scenes; a layer destroyed another way leaves it in OnDestroy.
	/// </summary>
	static List<BlockLayer> blocks= new List<BlockLayer>();

	void Awake()
	{
		blocks.Add (this);
	}

	void OnDestroy()
	{
		blocks.Remove (this);
	}

	public static void Show(string name="HUGS1005/BlockLayer2")
	{
		Instantiate(Resources.Load<BlockLayer>(name));
	}

	public static void Remove(float delay = 0)
	{
		if(blocks.Count > 0)
		{
			// Removes the newest layer, so each Show needs its own Remove.
			BlockLayer block = blocks[blocks.Count - 1];
			blocks.RemoveAt(blocks.Count - 1);
			if (delay > 0) {
				Destroy (block.gameObject, delay);
			} else {
				Destroy (block.gameObject);
			}
		}
	}
}
