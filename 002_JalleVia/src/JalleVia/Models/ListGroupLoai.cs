/*
 * ListLoai is a plain item record, and ListGroupLoai holds a list of them together with its own
 * id, name and order.
 */
using System.Collections.Generic;
using NugetNavigation.Mvvm;

namespace JalleVia.Models
{
    public class ListLoai
    {
        public int id { get; set; }
        public string tenLoaiTK { get; set; }
        public object url { get; set; }
        public int parentID { get; set; }
        public int thuTu { get; set; }
    }
    public class ListGroupLoai : BindableBase
    {
        public int id { get; set; }
        public string tenLoaiTK { get; set; }
        public int thuTu { get; set; }
        public List<ListLoai> listLoai { get; set; }

        private bool _isVisible;
        public bool IsVisible
        {
            get { return _isVisible; }
            // Goes through SetProperty from BindableBase, unlike the auto-properties above, so
            // bindings to IsVisible are notified when a group is shown or hidden.
            set { SetProperty(ref _isVisible, value); }
        }
    }
}
