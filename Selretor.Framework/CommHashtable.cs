/*
 * Keeps a map from string keys to int values. Insert adds only new keys, Update replaces only
 * existing ones, and Delete removes a key. Reverse lookups by value walk every entry, so their
 * cost grows with the size of the table.
 */
using System;
using System.Collections;

namespace Selretor.Framework
{
	public class CommHashtable
	{
		private Hashtable ht;

		public CommHashtable()
		{
			ht = new Hashtable();
		}

		//插入，如果ht已经存在该keyValue则直接返回false
		public bool Insert(string strKey, int iValue)
		{
			bool bIsContains = ht.Contains(strKey);
			if(bIsContains == true)
			{
				return false;
			}

			ht.Add(strKey,iValue);
			return true;
		}

		//更新
		public void Update(string strKey, int iValue)
		{
			bool bIsContains = ht.Contains(strKey);
			if(bIsContains == true)
			{
				ht.Remove(strKey);
				// Remove followed by Add replaces the value. A key that is not present is ignored,
				// not added.
				ht.Add(strKey,iValue);
			}
		}

		//删除已经存在的键值
		public void Delete(string strKey, int iValue)
		{
			bool bIsContains = ht.Contains(strKey);
			if(bIsContains == true)
			{
				ht.Remove(strKey);
			}
		}

		//查询键值
		public string Select(int iValue)
		{
			string strKey = string.Empty;
			// ContainsValue gives a quick exit when no entry holds the value, so the walk below is
			// skipped.
			bool bIsContains = ht.ContainsValue(iValue);
			if(bIsContains == true)
			{
				IDictionaryEnumerator ie = ht.GetEnumerator();
				while(ie.MoveNext())
				{
					// Values are compared as text, which matches equal ints because only ints are
					// stored. When several keys share a value, the first one the enumerator
					// reaches is returned, and Hashtable does not define that order.
					if(ie.Value.ToString() == iValue.ToString())
					{
						strKey = ie.Key.ToString();
						break;
					}
				}
			}

			// Returns an empty string when no key holds the value.
			return strKey;
		}

		//查询所有value = iValue的键的个数
		public int ValueCount(int iValue)
		{
			int iCount = 0;
			bool bIsContains = ht.ContainsValue(iValue);
			if(bIsContains == true)
			{
				IDictionaryEnumerator ie = ht.GetEnumerator();
				while(ie.MoveNext())
				{
					if(ie.Value.ToString() == iValue.ToString())
					{
						iCount += 1;
					}
				}
			}
			else
			{
				iCount = 0;
			}

			return iCount;
		}
	}
}
