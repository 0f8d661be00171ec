/*
 * Unwraps the server's JSON envelope, which holds a success flag, a string result and an error
 * message. GetData deserializes the inner JSON into T, and SaveData posts serialized JSON with a
 * type ID. Each call builds a new WebApiService from the current preference credentials. A failed
 * envelope becomes an exception carrying the server's message.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using WebApiLib.Response;

namespace WebApiLib
{
	public class BackupWebservice
	{
		private static BackupWebservice _instance;

		public static BackupWebservice Instance
		{
			get
			{
				return _instance ?? (_instance = new BackupWebservice());
			}
		}

		private WebApiService WebService
		{
			get
			{
				return new WebApiService(Interface.PreferenceClass.UserID, Interface.PreferenceClass.Password);
			}
		}

		public async Task<T> GetData<T>(string apiUrl, bool throwOnNoData = false) where T : class
		{
			var serverResult = await WebService.GetObject(apiUrl);
			var resultResponse = JsonConvert.DeserializeObject<ResultResponse<string>>(serverResult);
			if (resultResponse.Success)
			{
				T result = null;
				// An empty result string returns null, or throws NoDataException when
				// throwOnNoData is set.
				if (resultResponse.Result != string.Empty)
				{
					result = JsonConvert.DeserializeObject<T>(resultResponse.Result);
					// Flags the loaded object as holding real rather than default values.
					if (result is IHasDefault)
						((IHasDefault)result).HasDefaultValues = false;
				}
				else if (throwOnNoData)
				{
					throw new NoDataException();
				}
				
				return result;
			}
			else
			{
				throw new System.Exception(resultResponse.ErrorMessage);
			}
		}

		public async Task SaveData<T>(string apiUrl, T obj, RawDataTypeID typeID)
		{
			var jsonString = JsonConvert.SerializeObject(obj);
			var serverResult = await WebService.PostObject(apiUrl, new { Json = jsonString, TypeID = typeID });
			var resultResponse = JsonConvert.DeserializeObject<ResultResponse<string>>(serverResult);
			if (!resultResponse.Success)
			{
				throw new System.Exception(resultResponse.ErrorMessage);
			}
		}
		
	}
}
