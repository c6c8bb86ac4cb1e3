/*
 * In-memory IDataStore<Item> that matches items by Id and wraps each synchronous result in an
 * already completed Task. The readonly list can only be set by a constructor or initializer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using QualaRex.Models;

namespace QualaRex.Services
{
    public partial class MockDataStore : IDataStore<Item>
    {
        readonly List<Item> items;

        public async Task<bool> AddItemAsync(Item item)
        {
            items.Add(item);

            return await Task.FromResult(true);
        }

        /// <summary>
        /// If no Id matches, nothing is removed and the item is still appended.
        /// </summary>
        public async Task<bool> UpdateItemAsync(Item item)
        {
            var oldItem = items.Where((Item arg) => arg.Id == item.Id).FirstOrDefault();
            items.Remove(oldItem);
            items.Add(item);

            return await Task.FromResult(true);
        }

        /// <summary>
        /// Removes only the first match and returns true even when none exists.
        /// </summary>
        public async Task<bool> DeleteItemAsync(string id)
        {
            var oldItem = items.Where((Item arg) => arg.Id == id).FirstOrDefault();
            items.Remove(oldItem);

            return await Task.FromResult(true);
        }

        public async Task<Item> GetItemAsync(string id)
        {
            return await Task.FromResult(items.FirstOrDefault(s => s.Id == id));
        }

        /// <summary>
        /// forceRefresh is ignored, and the live list itself is returned.
        /// </summary>
        public async Task<IEnumerable<Item>> GetItemsAsync(bool forceRefresh = false)
        {
            return await Task.FromResult(items);
        }
    }
}
