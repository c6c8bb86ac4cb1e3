using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Xamarin.Essentials;

using QualaRex.Models;

namespace QualaRex.Services
{
    public class MockDataStore : IDataStore<Item>
    {
        readonly List<Item> items = new List<Item>();

        internal static ApiProfile CurrentApiProfile;
        private static IdentityModel User;
        public MockDataStore()
        {
            // The address and stored tokens are read only while App.ApiUrl is still unset, so
            // later instances keep the first address chosen.
            if (App.ApiUrl is null)
            {
                ApiUriSelecter apiUriSelecter = new ApiUriSelecter();
                App.ApiUrl = apiUriSelecter.ApiUrl;
                
                if (!string.IsNullOrEmpty(Preferences.Get("id_token", null)))
                    User.id_token = Preferences.Get("id_token", null);
                if (!string.IsNullOrEmpty(Preferences.Get("access_token", null)))
                    User.id_token = Preferences.Get("access_token", null);
                if (!string.IsNullOrEmpty(Preferences.Get("loggedInAs", null)))
                    User.id_token = Preferences.Get("loggedInAs", null);
            }
        }

        private async Task<List<Item>> GetItemsAsync(ApiProfile api)
        {
            using HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Add("Authorization", "bearer " + CurrentApiProfile.Access_token);
            var ApiBuilder = new UriBuilder
            {
                Scheme = "https",
                Host = App.ApiUrl,
                Path = "/api/getrecords"
            };
            // The access token is sent both in the Authorization header and in the query string.
            ApiBuilder.Query = $"access_token={CurrentApiProfile.Access_token}";
            // GetFromJsonAsync throws on a non-success status or a body that is not a JSON list,
            // and nothing here catches it.
            var result = client.GetFromJsonAsync<List<Item>>(ApiBuilder.ToString());
            List<Item> serverList = await result;
            return serverList;
        }

        /// <summary>
        /// forceRefresh is ignored, so every call goes to the service.
        /// </summary>
        async Task<List<Item>> IDataStore<Item>.GetItemsAsync(bool forceRefresh)
        {
            return await GetItemsAsync(CurrentApiProfile);
        }
        async Task<Item> IDataStore<Item>.GetItemAsync(string id)
        {
            return await GetItemAsync(CurrentApiProfile, id);
        }
        private async Task<Item> GetItemAsync(ApiProfile api, string id)
        {

            // This searches only the in-memory list, not the service, and returns null when no id
            // matches.
            return await Task.FromResult(items.FirstOrDefault(s => s.Id == id));
        }

        private async Task<bool> UpdateItemAsync(Item item)
        {
            // When no item matches, _item is null, Remove changes nothing and the item is simply
            // added. The result is always true.
            var _item = items.Where((Item arg) => arg.Id == item.Id).FirstOrDefault();
            items.Remove(_item);
            items.Add(item);

            return await Task.FromResult(true);
        }

        async Task<bool> IDataStore<Item>.UpdateItemAsync(Item item)
        {
            return await UpdateItemAsync(item);
        }



    }
}
