/*
 * Loads a dialog table asset from Resources on the first static lookup and fills a shared
 * dictionary from its entries. Later lookups read that dictionary, returning null for unknown ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogTable : ScriptableObject
{
	public List<DialogTableNode> entries = new List<DialogTableNode>();
	static Dictionary<string, DialogNode> dialogs = null;
	static bool initialized = false;
		
	public void LoadTable()
	{
		dialogs = new Dictionary<string, DialogNode>();
		for (int id = 0; id < entries.Count; id++)
		{
			// When an id repeats, the first entry is kept and each later one is only logged.
			if(dialogs.ContainsKey(entries[id].ID))
			{
				Debug.LogWarning("Error: Duplicate dialog found: " + entries[id].ID);
			}
			else
			{
				// Entries are stored by reference.
				dialogs.Add(entries[id].ID, entries[id].node);
			}
		}
	}
	
	static void Init()
	{
		DialogTable table = Resources.Load("Dialog/table", typeof(DialogTable)) as DialogTable;
		table.LoadTable();
		initialized = true;
	}
	
	public static DialogNode GetDialogNode(string id)
	{
		if(!initialized)
		{
			Init();	
		}
		
		if(dialogs.ContainsKey(id))
		{
			return dialogs[id];
		}
		
		return null;
	}
	
	[System.Serializable]
	public class DialogTableNode 
	{
		public string ID = string.Empty;
		public DialogNode node;
	}
}
