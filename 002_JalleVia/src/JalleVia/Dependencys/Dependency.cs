/*
 * Each method looks up its interface in DependencyService on every call and keeps no state of its
 * own. With the default fetch target, the same global instance comes back each time.
 */
using JalleVia.Interfaces;
using Xamarin.Forms;

namespace JalleVia.Dependencys
{
    /// <summary>
    /// Hands out the platform services that the platform project registers with DependencyService.
    /// </summary>
    public class Dependency : IDependency
    {
        /// <summary>
        /// Returns null when the platform project registered no implementation of the interface;
        /// every method here behaves the same way.
        /// </summary>
        public IMobileFeature MobileFeature()
        {
            return DependencyService.Get<IMobileFeature>();
        }

        public ICreateDirectory CreateDirectory()
        {
            return DependencyService.Get<ICreateDirectory>();
        }

        public IOpenFileDir OpenFileDirectory()
        {
            return DependencyService.Get<IOpenFileDir>();
        }

        public IDocumentViewer DocumentViewer()
        {
            return DependencyService.Get<IDocumentViewer>();
        }

        /// <summary>
        /// The method name and the interface it returns differ: RecurringEvents hands out the
        /// ICalendar service.
        /// </summary>
        public ICalendar RecurringEvents()
        {
            return DependencyService.Get<ICalendar>();
        }

        public IHideKeyboard HideKeyboard()
        {
            return DependencyService.Get<IHideKeyboard>();
        }

        public IMultiMediaPickerService MultiMediaPickerService()
        {
            return DependencyService.Get<IMultiMediaPickerService>();
        }
    }
}
