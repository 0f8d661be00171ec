using Interface;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace AmazonPriceChecker_mono.DataGrid.MfLocation
{
    /// <summary>
    /// The MF locations waiting for upload and the ones the user deleted, kept in two JSON files
    /// in the app's folder so they survive a restart.
    /// </summary>
    public class MFLocationDataManager
    {
        private const string LocationFileName = "mflocations.json";
        private const string DeletedLocationFileName = "mflocations_deleted.json";

        private static MFLocationDataManager instance;
        public static MFLocationDataManager Instance => instance ??= new MFLocationDataManager();

        private List<MfLocationReviewItem> locationList;
        private List<MfLocationReviewItem> deletedLocationList;

        public List<MfLocationReviewItem> LocationList => locationList ??= Load(LocationFileName);
        public List<MfLocationReviewItem> DeletedLocationList => deletedLocationList ??= Load(DeletedLocationFileName);

        public void SaveLocationList() => Save(LocationFileName, LocationList);

        public void SaveDeletedLocationList() => Save(DeletedLocationFileName, DeletedLocationList);

        private static string PathOf(string fileName) => Path.Combine(StaticHolder.ApplicationPath ?? string.Empty, fileName);

        private static List<MfLocationReviewItem> Load(string fileName)
        {
            try
            {
                var path = PathOf(fileName);
                if (File.Exists(path))
                    return JsonConvert.DeserializeObject<List<MfLocationReviewItem>>(File.ReadAllText(path)) ?? new List<MfLocationReviewItem>();
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("MFLocationDataManager.Load " + fileName, ex);
            }
            return new List<MfLocationReviewItem>();
        }

        private static void Save(string fileName, List<MfLocationReviewItem> list)
        {
            try
            {
                File.WriteAllText(PathOf(fileName), JsonConvert.SerializeObject(list));
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("MFLocationDataManager.Save " + fileName, ex);
            }
        }
    }
}
