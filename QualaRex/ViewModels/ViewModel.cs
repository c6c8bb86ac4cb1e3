/*
 * Exposes a single Item and routes writes through the base SetProperty. The constructor seeds it
 * with placeholder text.
 */
using System;

using QualaRex.Models;
using QualaRex.Services;
using QualaRex.Infrastructure;
using QualaRex.Resx;

namespace QualaRex.ViewModels
{
    public class ViewModel : GeneralViewModel
    {
        private Item _item;
        public Item Item
        {
            get => _item;
            set => SetProperty(ref _item, value);
        }

        public ViewModel()
        {
            // Guid.NewGuid gives each view model instance's seed item a distinct Id.
            Item = new Item
            {
                Id = Guid.NewGuid().ToString(),
                Text = "Item name",
                Description = "This is an item description."
            };
        }
    }
}
