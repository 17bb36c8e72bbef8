using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalleVia.Models.DatDai
{
    // The shapes of the results the services return and of the parameters sent to them, with the
    // members their callers read and write (the service stand-in answers in these shapes).
    public class Chilrden_Detail
    {
        public string treeJobCycle { get; set; }
    }

    public class Chilrden_List
    {
        public long fileId { get; set; }
        public string receiptNumber { get; set; }
    }

    public class Chilrden_Main
    {
        public string fieldCode { get; set; }
        public int inProcessLate { get; set; }
        public string inProcessLateCode { get; set; }
        public int inProcessOnTime { get; set; }
        public string inProcessOnTimeCode { get; set; }
    }
}
