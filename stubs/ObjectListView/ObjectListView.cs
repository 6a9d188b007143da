// Stand-in for ObjectListView (BrightIdeasSoftware), which no package registry here serves. It has
// only the members that the viewer uses: a DataListView that makes one row per object of its
// DataSource, with OLVColumns whose texts and images come from the objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// A column whose cells are read from the row's object.
    /// </summary>
    public class OLVColumn : ColumnHeader
    {
        /// <summary>The name of the row object's property shown in the cell.</summary>
        public string AspectName { get; set; }

        /// <summary>Gives the cell's value for a row object; takes the place of AspectName.</summary>
        public Func<object, object> AspectGetter { get; set; }

        /// <summary>Gives the row's image key (into SmallImageList) for a row object.</summary>
        public Func<object, object> ImageGetter { get; set; }

        internal string GetText(object rowObject)
        {
            object value = null;

            if (AspectGetter != null)
                value = AspectGetter(rowObject);
            else if (!string.IsNullOrEmpty(AspectName))
                value = rowObject.GetType().GetProperty(AspectName).GetValue(rowObject, null);

            return (value == null) ? "" : value.ToString();
        }
    }

    /// <summary>
    /// A list view that shows the objects of its data source, one row each.
    /// </summary>
    public class DataListView : ListView, ISupportInitialize
    {
        private object _dataSource;

        public DataListView()
        {
            AllColumns = new List<OLVColumn>();
        }

        /// <summary>Every column of the list, shown or not.</summary>
        public List<OLVColumn> AllColumns { get; private set; }

        public bool AutoGenerateColumns { get; set; }

        public bool CellEditUseWholeCell { get; set; }

        public Color HighlightBackgroundColor { get; set; }

        public Color HighlightForegroundColor { get; set; }

        public int RowHeight { get; set; }

        /// <summary>Raised when the selected rows change.</summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// The list of objects shown; setting it fills the rows.
        /// </summary>
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                BeginUpdate();
                Items.Clear();

                foreach (object rowObject in (value as IEnumerable) ?? new object[0])
                {
                    ListViewItem item = new ListViewItem { Tag = rowObject };

                    for (int i = 0; i < Columns.Count; i++)
                    {
                        OLVColumn column = (OLVColumn)Columns[i];
                        string text = column.GetText(rowObject);

                        if (i == 0)
                            item.Text = text;
                        else
                            item.SubItems.Add(text);

                        if (column.ImageGetter != null && item.ImageKey == "")
                            item.ImageKey = (column.ImageGetter(rowObject) as string) ?? "";
                    }

                    Items.Add(item);
                }

                EndUpdate();
            }
        }

        /// <summary>The objects behind the selected rows.</summary>
        public IList SelectedObjects
        {
            get
            {
                ArrayList objects = new ArrayList();

                foreach (ListViewItem item in SelectedItems)
                    objects.Add(item.Tag);

                return objects;
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);

            if (SelectionChanged != null)
                SelectionChanged(this, e);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
