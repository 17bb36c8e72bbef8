using System;

namespace JalleVia.Models
{

    /// <summary>
    /// Phục vụ cho việc kéo chuỗi tắt tanh
    /// </summary>
    public interface IOrderable
    {
        /// <summary>
        /// Eventhandler for OrderChanged Event!
        /// </summary>
        event EventHandler OrderChanged;

        /// <summary>
        /// Change Ordinal of Item!
        /// </summary>
        /// <param name="oldIndex">Old Index!</param>
        /// <param name="newIndex">New Index!</param>
        void ChangeOrdinal(int oldIndex, int newIndex);
    }
}
