/*
 * Orders ListView rows by the text of one column, read as a case-insensitive string, an int or a
 * DateTime according to columnDataType, in the direction set by ColumnSortOrder. The caller sets
 * the column, order and type before using it as a ListView's sorter. With the order set to None,
 * every pair compares equal.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Selretor.Framework
{
	/// <summary>
	/// ListViewColumnSort 的摘要说明。
	/// </summary>
	public class ListViewColumnSort : IComparer
	{
		// Specifies the column to be sorted
		private int _ColumnToSort;
		// Specifies the order in which to sort (i.e. 'Ascending').
		private SortOrder _ColumnSortOrder;
		// Case insensitive comparer object
		private CaseInsensitiveComparer ObjectCompare;
		public enum ColumnDataType
		{
			LCString = 0,
			LCInt = 1,
			LCDate = 2,
		};
		public ColumnDataType columnDataType;

		public ListViewColumnSort()
		{
			// 当未传入排序依据的时候 ，选第0列排序
			ColumnToSort = 0;
			ColumnSortOrder = SortOrder.None;
			ObjectCompare = new CaseInsensitiveComparer();
			columnDataType = ColumnDataType.LCString;
		}

		int IComparer.Compare(object x, object y)        
		{			
			// The casts need both objects to be ListViewItems with at least ColumnToSort+1
			// subitems.
			ListViewItem item1 = (ListViewItem)x;
			ListViewItem item2 = (ListViewItem)y;
			int ret;
			switch(columnDataType)
			{
				case ColumnDataType.LCString:
					ret = ObjectCompare.Compare(item1.SubItems[ColumnToSort].Text, item2.SubItems[ColumnToSort].Text);
					if(ColumnSortOrder == SortOrder.Ascending) 
						return ret;
					else if(ColumnSortOrder == SortOrder.Descending) 
						return (-ret);
					else 
						return 0;

				case ColumnDataType.LCInt:
					// int.Parse and DateTime.Parse throw on text that is not a number or date, so
					// LCInt and LCDate need columns that hold only such values.
					int int1 = int.Parse(item1.SubItems[ColumnToSort].Text);
					int int2 = int.Parse(item2.SubItems[ColumnToSort].Text);
					// Descending order swaps the operands: the values 3 and 7 give -4 when
					// ascending and 4 when descending.
					if(ColumnSortOrder == SortOrder.Ascending) 
						return (int1 - int2);
					else if(ColumnSortOrder == SortOrder.Descending) 
						return (int2 - int1);
					else 
						return 0;

				case ColumnDataType.LCDate:
					DateTime DT1 = DateTime.Parse(item1.SubItems[ColumnToSort].Text);
					DateTime DT2 = DateTime.Parse(item2.SubItems[ColumnToSort].Text);
					// For non-string values, CaseInsensitiveComparer falls back to DateTime's own
					// comparison, so dates compare in time order.
					ret = ObjectCompare.Compare(DT1, DT2);
					if(ColumnSortOrder == SortOrder.Ascending) 
						return ret;
					else if(ColumnSortOrder == SortOrder.Descending) 
						return (-ret);
					else 
						return 0;
			}
			return 0;
		}

		public SortOrder ColumnSortOrder
		{
			get{return this._ColumnSortOrder;}
			set{this._ColumnSortOrder = value;}
		}
		public int ColumnToSort
		{
			get{return this._ColumnToSort;}
			set{this._ColumnToSort = value;}
		}
	}

}
