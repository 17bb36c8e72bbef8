using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalleVia.Models.Member
{
    // The shapes of the results the services return and of the parameters sent to them, with the
    // members their callers read and write (the service stand-in answers in these shapes).
    public class App_GetThongTinUser
    {
        public string Address { get; set; }
        public string Avatar { get; set; }
        public string ChucVuID { get; set; }
        public string Email { get; set; }
        public string FullName { get; set; }
        public DateTime NgaySinh { get; set; }
        public string Phone { get; set; }
    }

    public class CheckLoginObj
    {
        public bool complete { get; set; }
    }
}
