// Stands in for Android.Database.MatrixCursor: a cursor over rows held in memory.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Android.Database
{
    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        private readonly string[] columns;
        private readonly List<object[]> rows = new List<object[]>();
        private int position = -1;

        public MatrixCursor(string[] columnNames)
        {
            columns = columnNames;
        }

        public int Count => rows.Count;

        public void AddRow(object[] columnValues) => rows.Add(columnValues);

        public bool MoveToFirst() => Move(0);

        public bool MoveToNext() => Move(position + 1);

        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);

        public int GetInt(int columnIndex) => Convert.ToInt32(Value(columnIndex), CultureInfo.InvariantCulture);

        public long GetLong(int columnIndex) => Convert.ToInt64(Value(columnIndex), CultureInfo.InvariantCulture);

        public string GetString(int columnIndex) => Convert.ToString(Value(columnIndex), CultureInfo.InvariantCulture);

        public void Close() => rows.Clear();

        private bool Move(int row)
        {
            position = Math.Min(row, rows.Count);
            return position < rows.Count;
        }

        private object Value(int columnIndex)
        {
            if (position < 0 || position >= rows.Count || columnIndex < 0 || columnIndex >= columns.Length)
                throw new IndexOutOfRangeException($"Cursor position {position}, column {columnIndex}");
            return rows[position][columnIndex];
        }
    }
}
