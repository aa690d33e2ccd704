using System;
using System.Collections.Generic;

// uses list to index items for implementation convenience
public class ShuffleBag
{
    public List<int>    m_Data  = new List<int>();
    private System.Random m_Gen   = new System.Random();
    /// <summary>
    /// Index of the last undrawn slot. Values below 0 mean the current round is used up, and the
    /// next draw reshuffles the bag.
    /// </summary>
    private int         m_Cursor= -1;
    
	public ShuffleBag () {}
	
    public void Add(int a_Item)
    {
        Add(a_Item, 1);
    }

    /// <summary>
    /// Quantities of 0 or less add nothing and only log an error.
    /// </summary>
    public void Add(int a_Item, int a_Quantity)
    {
        if (a_Quantity > 0)
        {
            for (int i = 0; i < a_Quantity; i++)
                m_Data.Add(a_Item);
        }
        else
        {
            UnityEngine.Debug.LogError("a_Quantity < 1");
        }
    }

    /// <summary>
    /// Returns -1 when the bag is empty, so -1 cannot also be used as an item.
    /// </summary>
    public int Next()
    {
        if (!IsEmpty())
        {
            // Start of a round: reshuffle and reset the cursor to Count-1, so every slot is
            // undrawn again.
            if (m_Cursor < 0)
            {
                m_Cursor = m_Data.Count - 1;
                ShuffleList();
            }

            // Random pick among slots 0..m_Cursor, swapped to the cursor so it is excluded until
            // the next reshuffle.
            int pos = m_Gen.Next(m_Cursor + 1);
            int item = m_Data[pos];

            m_Data[pos] = m_Data[m_Cursor];
            m_Data[m_Cursor] = item;
            m_Cursor--;

            return item;
        }

        return -1;
    }
    
    public int Remove()
    {
        if (!IsEmpty())
        {
            if (m_Cursor < 0)
            {
                m_Cursor = m_Data.Count - 1;
                ShuffleList();
            }

            int pos = m_Gen.Next(m_Cursor + 1);
            int item = m_Data[pos];

            m_Data[pos] = m_Data[m_Cursor];
            m_Data[m_Cursor] = item;
            m_Cursor--;
            
            
            // List.Remove deletes the first equal value, which may be a duplicate at another slot
            // rather than the one just swapped to m_Cursor.
            m_Data.Remove(item);

            return item;
        }

        return -1;
    }

    public bool IsEmpty()
    {
        return m_Data.Count == 0;
    }

    public void Clear()
    {
        m_Data.Clear();
        m_Cursor = -1;
    }

    public override string ToString()
    {
        string s = string.Empty;
        for (int i = 0; i < m_Data.Count; i++)
        {
            s += ", " + m_Data[i].ToString();
        }
        return s;
    }
    
    /// <summary>
    /// Fisher-Yates shuffle over the whole list. It uses a new Random each call instead of m_Gen,
    /// so two calls close together may produce the same order.
    /// </summary>
    public void ShuffleList()
    {
    	System.Random theGen = new System.Random();
    	
    	for(int i = m_Data.Count-1; i > 0; --i)
        {
            int j = theGen.Next(i + 1);
            
            int item = m_Data[i];
            m_Data[i] = m_Data[j];
            m_Data[j] = item;
        }
    }

    ~ShuffleBag()
    {
        m_Data.Clear();
        m_Data = null;
    }
}
