/*
 * Keeps a watch list of barcode strings in memory and mirrors it in a "watch.txt" file beside the
 * executing assembly's first module. The constructor loads the file, or creates it empty if it is
 * missing. Adding appends one line to the file, removing rewrites the whole file, and clearing
 * recreates it empty. Adding and searching first normalize the barcode through Util.DoEan2Isbn.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Interface;

namespace CyvaNix.Controller
{
  class WatchList
  {
    private readonly ArrayList _watchListArray;
    /// <summary>
    /// Resolved once per instance from the directory of the executing assembly's first module.
    /// </summary>
    private readonly string _watchListFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName), "watch.txt");

    #region Constructor
    public WatchList()
    {
      _watchListArray = new ArrayList();
      if (!File.Exists(_watchListFilePath))
      {
        // Creating and disposing at once leaves an empty file for later appends and rewrites, and
        // the list stays empty.
        using (File.Create(_watchListFilePath))
        {
        }
        return;
      }
      using (StreamReader sr = File.OpenText(_watchListFilePath))
      {
        string s;
        while ((s = sr.ReadLine()) != null)
        {
          // Each line is trimmed, and a blank line still becomes an empty entry.
          _watchListArray.Add(s.Trim());
        }
      }
    }
    #endregion

    #region Property definition
    public int Count
    {
      get { return _watchListArray.Count; }
    }
    #endregion

    #region Public functions

    //List out all records
    public string GetWatchListItem(int index)
    {
      // An index outside 0..Count-1 yields String.Empty instead of throwing.
      if (index >= 0 && index < Count)
        return _watchListArray[index] as string;
      return String.Empty;
    }

    //Whether inputBarcode in the list
    public bool SearchWatchList(string inputBarcode)
    {
      Util.DoEan2Isbn(ref inputBarcode);

      foreach (string s in _watchListArray)
      {
        // The comparison is ordinal and ignores case, so "abc" matches "ABC".
        if (String.Compare(s, inputBarcode, StringComparison.OrdinalIgnoreCase) == 0)
        {
          return true;
        }
      }
      return false;
    }

    //Add new item to check list
    public string AddNewWatchList(string input)
    {
      Util.DoEan2Isbn(ref input);
      // The normalized value is both stored and returned, so callers see what was saved.
      _watchListArray.Add(input);
      using (StreamWriter sw = new StreamWriter(_watchListFilePath, true))
      {
        sw.Write(input);
        sw.Write("\r\n");
      }
      return input;
    }

    //Delete all records from check list
    public void ClearWholeWatchList()
    {
      _watchListArray.Clear();
      //We need to clear the data file, and open it
      File.Delete(_watchListFilePath);
      using (File.Create(_watchListFilePath))
      {
      }
    }

    //Delete one record from watch list
    public void RemoveOneWatchList(string barcode)
    {
      // Only the first entry that is exactly equal, case included, is removed, and the barcode is
      // not normalized first; the writer then truncates the file and rewrites every remaining
      // entry.
      _watchListArray.Remove(barcode);
      using (StreamWriter sw = new StreamWriter(_watchListFilePath))
      {
        foreach (string s in _watchListArray)
        {
          sw.Write(s);
          sw.Write("\r\n");
        }
      }
    }
    #endregion
  }
}
