namespace CyvaNix.Controller
{
    /// <summary>
    /// Static switches for test scenarios; each module reading a flag must act on it. The values
    /// persist until set again, because they are static.
    /// </summary>
    static class IntegrationTest
    {
        /// <summary>
        /// Setup for each case
        /// </summary>
        static public void Setup()
        {

        }

        /// <summary>
        /// Test case that can not get Internet access then User try to query item
        /// All module using this have to implement  
        /// </summary>
        static public bool TestNoInternetItemQuery { get; set; }

        /// <summary>
        /// Test case that change server ip address then User reload data (Download)
        /// All module using this have to implement  
        /// </summary>
        static public bool TestChangeServer { get; set; }

        /// <summary>
        /// Test case that can find out others (Not item itself )from Local  datatable  
        /// All module using this have to implement  
        /// </summary>
        static public bool TestNotFound { get; set; }

    }
}
