using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalleVia.Models.Media
{
    // The shapes of the results the services return and of the parameters sent to them, with the
    // members their callers read and write (the service stand-in answers in these shapes).
    public class MediaFile_Custom
    {
        public string Path { get; set; }
        public MediaFileType Type { get; set; }
    }
}
