/*
 * Generic asynchronous store contract: add, update and delete report a bool, items are fetched by
 * string id, and GetItemsAsync takes a forceRefresh flag that defaults to false.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using QualaRex.Resx;
using QualaRex.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace QualaRex.Services
    {
    public interface IDataStore<T>
        {
        Task<bool> AddItemAsync(T item);
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(string id);
        Task<T> GetItemAsync(string id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
        }
    }
