/*
 * Factory for platform services with one method per interface; CreateDirectoryHelper calls
 * CreateDirectory() to get its folder paths.
 */
using JalleVia.Interfaces;

namespace JalleVia.Dependencys
{
    public interface IDependency
    {
        IMobileFeature MobileFeature();
        ICreateDirectory CreateDirectory();
        IOpenFileDir OpenFileDirectory();
        IDocumentViewer  DocumentViewer();

        ICalendar RecurringEvents();
        IHideKeyboard HideKeyboard();
        IMultiMediaPickerService MultiMediaPickerService();
    }
}
