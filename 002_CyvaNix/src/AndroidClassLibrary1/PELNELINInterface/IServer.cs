/*
 * Declares two internal interfaces: ISearch for title and barcode lookups, and IServer for price
 * retrieval that reports success as a bool.
 */
using Interface;

namespace AndroidClassLibrary1.PELNELINInterface
{
    interface ISearch
    {
        CyvaNix.PELNELIN.tile_search_return_type[] SearchTitle(string input);
        ItemResult Search(string itemBarcode);
        void SetupFilePath(string dataFileDir);
        void CheckLocal(string upcInput, out ItemResult returnInfo);
        void ResetCounter();
        void SetMaxCounter(int i);
    }

    interface IServer
    {

        /// <summary>
        /// returnInfo and outputText are passed by ref, so callers must assign them before calling,
        /// and implementations may replace them.
        /// </summary>
        bool GetPrice(string upcInput, ref ItemResult returnInfo, ref string outputText, string user, string pass, string license);

    }
}
