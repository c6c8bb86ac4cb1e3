/*
 * Serves Items through IDataStore<Item> from an in-memory list that starts with six placeholder
 * items. The first construction, while App.ApiUrl is null, also picks the API host and loads saved
 * tokens from Preferences. A list fetch sends a GET over HTTPS to /api/getrecords with a bearer
 * token from CurrentApiProfile and merges each returned item into the list through
 * UpdateItemAsync. Single-item lookups read only that list, so server items are found only after a
 * list fetch, and CurrentApiProfile must be assigned before fetching.
 */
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
    public partial class MockDataStore : IDataStore<Item>
    {
        /// <summary>
        /// Shared by all instances, and its Access_token is read on every list fetch, so it must be
        /// set first.
        /// </summary>
        internal static ApiProfile CurrentApiProfile;
        /// <summary>
        /// Shared across instances and filled from Preferences only during the first setup.
        /// </summary>
        private static IdentityModel User = new IdentityModel();
        public MockDataStore()
        {
            items = new List<Item>()
            {
                new Item { Id = Guid.NewGuid().ToString(), Text = "First item", Description="This is an item description." },
                new Item { Id = Guid.NewGuid().ToString(), Text = "Second item", Description="This is an item description." },
                new Item { Id = Guid.NewGuid().ToString(), Text = "Third item", Description="This is an item description." },
                new Item { Id = Guid.NewGuid().ToString(), Text = "Fourth item", Description="This is an item description." },
                new Item { Id = Guid.NewGuid().ToString(), Text = "Fifth item", Description="This is an item description." },
                new Item { Id = Guid.NewGuid().ToString(), Text = "Sixth item", Description="This is an item description." }
            };
            // Setting App.ApiUrl here makes this setup run once per process, as long as
            // ApiUriSelecter yields a non-null value.
            if (App.ApiUrl is null)
            {
                ApiUriSelecter apiUriSelecter = new ApiUriSelecter();
                App.ApiUrl = apiUriSelecter.ApiUrl;
                
                // Missing or empty stored values leave the matching User field unchanged.
                if (!string.IsNullOrEmpty(Preferences.Get("id_token", null)))
                    User.id_token = Preferences.Get("id_token", null);
                if (!string.IsNullOrEmpty(Preferences.Get("access_token", null)))
                    User.access_token = Preferences.Get("access_token", null);
                if (!string.IsNullOrEmpty(Preferences.Get("loggedInAs", null)))
                    User.loggedInAs = Preferences.Get("loggedInAs", null);
            }
        }

        private async Task<List<Item>> GetItemsAsync(ApiProfile api)
        {
            using HttpClient client = new HttpClient();
            // The token comes from the static CurrentApiProfile rather than from the api
            // parameter.
            client.DefaultRequestHeaders.Add("Authorization", "bearer " + CurrentApiProfile.Access_token);
            var ApiBuilder = new UriBuilder
            {
                Scheme = "https",
                Host = App.ApiUrl,
                Path = "/api/getrecords"
            };
            // GetFromJsonAsync throws HttpRequestException when the response status is not a
            // success.
            List<Item> serverList = await client.GetFromJsonAsync<List<Item>>(ApiBuilder.ToString());
            // Each item from the service replaces the local one with its Id, so GetItemAsync finds it.
            foreach (var item in serverList)
                await UpdateItemAsync(item);
            return serverList;
        }

        /// <summary>
        /// The explicit interface members forward to the class's own methods, and every call here
        /// fetches from the service.
        /// </summary>
        async Task<IEnumerable<Item>> IDataStore<Item>.GetItemsAsync(bool forceRefresh)
        {
            return await GetItemsAsync(CurrentApiProfile);
        }
        async Task<Item> IDataStore<Item>.GetItemAsync(string id)
        {
            return await GetItemAsync(CurrentApiProfile, id);
        }
        /// <summary>
        /// The api argument is not read, and the lookup matches Id exactly.
        /// </summary>
        private async Task<Item> GetItemAsync(ApiProfile api, string id)
        {

            // This searches only the in-memory list, which GetItemsAsync fills from the service, and
            // returns null when no id matches.
            return await Task.FromResult(items.FirstOrDefault(s => s.Id == id));
        }

        async Task<bool> IDataStore<Item>.UpdateItemAsync(Item item)
        {
            return await UpdateItemAsync(item);
        }



    }
}
