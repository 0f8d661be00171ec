using Interface;
using CyvaNix.PELNELIN;
using AndroidClassLibrary1.PELNELINInterface;

namespace CyvaNix.PELNELIN
{
    //This part processes the localized search
    class LocalSearch : ISearch
    {
        private readonly SearchModule _searchObj;
        /// <summary>
        /// Sets the directory path where data files are located
        /// It helps to find the exact physical path
        /// dataFileDir: directory path
        /// </summary>
        /// <param name="dataFileDir"></param>
        public LocalSearch(string dataFileDir)
        {         
            // DataPath is static, so every search in the process now reads from this folder.
            ConfigManager.DataPath = dataFileDir;
            _searchObj = new SearchModule();
        }

        public tile_search_return_type[] SearchTitle(string input)
        {
            return _searchObj.SearchTitle(input);
        }

        /// <summary>
        /// get item info from current data files
        /// For CF Version, this function should not be called
        /// </summary>
        /// <param name="itemBarcode">itemBarcode: it supports Isbn-10, Isbn-13 or UPC format(with 12 digits) now.</param>
        /// <returns></returns>
        public ItemResult Search(string itemBarcode)
        {
            // Whitespace around the barcode is trimmed before lookup; a null barcode throws here.
            return _searchObj.Search(itemBarcode.Trim());
        }

        /// <summary>
        /// This function saves the data file path
        /// core dll and other OEMs have the same structure, but this function still a default one
        /// </summary>
        /// <param name="dataFileDir"></param>
        public void SetupFilePath(string dataFileDir)
        {
            ConfigManager.DataPath = dataFileDir;
            // Config files are read from the same folder as the data files.
            ConfigManager.ConfigPath = dataFileDir;
        }

        public void CheckLocal(string upcInput, out ItemResult returnInfo)
        {
            //For WM5 version, the upcinput should be 12 chars ones
            returnInfo = _searchObj.Search(upcInput);
        }

        public void ResetCounter()
        {
            // Counter state is held by the shared search module; these calls only forward to it.
            _searchObj.ResetCounter();
        }

        public void SetMaxCounter(int maxCounter)
        {
            _searchObj.SetMaxCounter(maxCounter);
        }
    }
}
