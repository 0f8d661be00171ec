// Stands in for Android.Database.ICursor: rows of named columns read one row at a time.
namespace Android.Database
{
    public interface ICursor : System.IDisposable
    {
        int Count { get; }

        bool MoveToFirst();

        bool MoveToNext();

        int GetColumnIndex(string columnName);

        int GetInt(int columnIndex);

        long GetLong(int columnIndex);

        string GetString(int columnIndex);

        void Close();
    }
}
