using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalleVia.Models.DatDai
{
    // The shapes of the results the services return and of the parameters sent to them, with the
    // members their callers read and write (the service stand-in answers in these shapes).
    public class Chilrden_Detail
    {
        public string appointDate { get; set; }
        public string fieldName { get; set; }
        public string Name_Address { get; set; }
        public string receiptNumber { get; set; }
        public string receiveDate { get; set; }
        public string recordTypeName { get; set; }
        public string statusName { get; set; }
        public QuaTrinh treeJobCycle { get; set; }
    }

    public class Chilrden_List
    {
        public string appointDate { get; set; }
        public long fileId { get; set; }
        public string fullName { get; set; }
        public string receiptNumber { get; set; }
        public string receiveDate { get; set; }
        public string recordTypeName { get; set; }
        public string statusName { get; set; }
    }

    public class Chilrden_Main
    {
        public string fieldCode { get; set; }
        public string fieldName { get; set; }
        public int inProcessLate { get; set; }
        public string inProcessLateCode { get; set; }
        public int inProcessOnTime { get; set; }
        public string inProcessOnTimeCode { get; set; }
    }

    /// <summary>The land service's answers: the records under data.</summary>
    public class MapDatDai_Detail
    {
        public Chilrden_Detail data { get; set; }
    }

    public class MapDatDai_List
    {
        public List<Chilrden_List> data { get; set; }
    }

    public class MapDatDai_Main
    {
        public List<Chilrden_Main> data { get; set; }
    }

    /// <summary>A step of a land dossier's processing, with the step after it as its first child.</summary>
    public class QuaTrinh
    {
        public List<QuaTrinh> children { get; set; }
        public DateTime? processDate { get; set; }
        public string processer { get; set; }
        public string roleName { get; set; }
    }
}
