/*
 * Holds game tables loaded from CSV files: reaction formulas that map an unordered pair of object
 * names to a result, and items with an id, name, value and unlock flag. Each SetData call fills
 * one table, chosen by the DATAIMPORT value. The lookup methods then scan those tables one entry
 * at a time or hand them out directly. Lookups that find nothing log an error and return null or
 * false rather than throwing. The object is a MonoSingleton marked DontDestroyOnLoad, so loaded
 * tables stay available across scene loads.
 */
using System.Collections.Generic;
using LumenWorks.Framework.IO.Csv;
using System.IO;
using System.Text;
using UnityEngine;
using System;

public class Data : Multiverse.LORLEDOR.MonoSingleton<Data>
{
    [SerializeField] public List<ReactFormula> m_reactFormulaList;

    [SerializeField] public List<Item> m_itemList;
    /// <summary>
    /// Keyed by the id column's raw text, not by the parsed int: a row whose id cell is "007" is
    /// stored under "007" while its Item.id is 7.
    /// </summary>
    [SerializeField] public Dictionary<string, Item> m_itemDic;

    [Serializable]
    public class CraftFormula {
		public string originItem1;
        public string originItem2;

        public string newItem;

    }

    [Serializable]
    public class ReactFormula {
		public string originObject1;
        public string originObject2;

        public string newObject;

    }

    [Serializable]
    public class Item {
        public int id;
        public string name;
        public string value;
        public bool unlock;
    }

    private void Awake()
    {
        // Counts every loaded Data component; when there is more than one, this object's
        // GameObject is destroyed.
        if (GameObject.FindObjectsOfType<Data>().Length > 1)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this);
    }

    public List<ReactFormula> GetReactFormulas() {
        return m_reactFormulaList;
    }

    public string GetReactResult(string itemName1, string itemName2) {
		foreach(ReactFormula reactFormula in m_reactFormulaList) {
			// Argument order does not matter: a formula a+b→c answers both (a, b) and (b, a). The
			// first matching formula in list order is returned.
			if((reactFormula.originObject1.Equals(itemName1)&&reactFormula.originObject2.Equals(itemName2)) || (reactFormula.originObject2.Equals(itemName1) && reactFormula.originObject1.Equals(itemName2))) {
				return reactFormula.newObject;
			}
		}
        Debug.LogError("can not find react formula!");
        return null;
	}

    public List<Item> GetItemList()
    {
        return m_itemList;
    }

    public string GetNameById(int _id)
    {
        foreach (Item item in m_itemList)
        {
            if (item.id == _id)
            {
                return item.name;
            }
        }

        Debug.LogError("can not find Item by this id");
        return null;
    }

    public bool IsUnlockById(int _id)
    {
        foreach (Item item in m_itemList)
        {
            if (item.id == _id)
            {
                return item.unlock;
            }
        }

        Debug.LogError("can not find Item by this id" + _id);
        return false;
    }

    public Dictionary<string, Item> GetItemDic()
    {
        return m_itemDic;
    }

    public void SetData(DATAIMPORT type,string path) {
		// The reader is created with hasHeaders set to true, so the first CSV row is taken as
		// column headers and never becomes a record.
		CsvReader csv = new CsvReader(new StreamReader(path, Encoding.UTF8), true);
		switch(type) {
			case DATAIMPORT.ReactFormulaTable:
			// Each call replaces the whole formula list, so loading this table again does not
			// duplicate formulas.
			m_reactFormulaList = new List<ReactFormula>();

				while(csv.ReadNextRecord()) {
					ReactFormula reactFormula = new ReactFormula();
					// Only the first column is read, and it must hold three ';'-separated names:
					// first ingredient, second ingredient, result, as in "a;b;c". Fewer than three
					// parts throws IndexOutOfRangeException.
					string[] str = csv[0].ToString().Split(';');
					reactFormula.originObject1 = str[0];
					reactFormula.originObject2 = str[1];
					reactFormula.newObject = str[2];
					m_reactFormulaList.Add(reactFormula);
				}
			break;
            case DATAIMPORT.ItemsTable:
            // Only the dictionary is recreated. Items are appended to the existing m_itemList, so
            // that list must already be assigned, and a second load adds the rows again.
            m_itemDic = new Dictionary<string, Item>();
                Debug.Log("zcv");
                while (csv.ReadNextRecord())
                {
                    Item item = new Item();
                    Debug.Log(csv[0].ToString());
                    Debug.Log(csv[1].ToString());
                    Debug.Log(csv[2].ToString());
                    Debug.Log(csv[3].ToString());

                    item.id = System.Convert.ToInt32(csv[0].ToString());
                    item.name = csv[1].ToString();
                    item.value = csv[2].ToString();
                    // Only the exact text "0" means false; "1", "yes" or an empty cell all give
                    // true.
                    item.unlock = csv[3].ToString().Equals("0") ? false : true;
                    m_itemList.Add(item);
                    // Dictionary.Add throws ArgumentException on a repeated id cell, and the item
                    // has already been appended to the list by then.
                    m_itemDic.Add(csv[0].ToString(), item);
                }
            break;
		}
	}

    private int[][] Split2DArrs(string _str)
    {
        // Parses text such as "[(1,2)*(3,4)]". The outer brackets are trimmed and '*' separates
        // rows; each row's parentheses are trimmed and its numbers split on ',', giving
        // {{1,2},{3,4}}.
        string[] row_Strs = _str.TrimStart('[').TrimEnd(']').Split('*');
        int[][] spawnRate = new int[row_Strs.Length][];

        for (int i = 0; i < spawnRate.Length; i++)
        {
            var s_arr = row_Strs[i].TrimStart('(').TrimEnd(')').Split(',');
            // A row with other than two numbers is only logged. Parts 0 and 1 are still read, so a
            // one-number row throws and any extra numbers are dropped.
            if (s_arr.Length != 2)
            {
                Debug.LogError("wrong array length");
            }
            spawnRate[i] = new int[] { int.Parse(s_arr[0]), int.Parse(s_arr[1]) };
        }

        return spawnRate;
    }
}
