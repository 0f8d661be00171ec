namespace MFStorageWebApiProxy
{
    public enum HostTypeEnum : int
    {
        /// <summary>
        /// The number itself is what gets sent, so renumbering changes the host type requested.
        /// </summary>
        MFStorageManage = 54
    }
}
