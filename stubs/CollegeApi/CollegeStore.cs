// Stand-in for the college group's REST API that PrivaVel's MockDataStore calls: its data, loaded from seed.json, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Ixmenia.Shared;

namespace CollegeApi
{
    public class CollegeStore
    {
        public string Version { get; set; }
        public List<Macompanies> Companies { get; set; } = new();
        public List<BalanceLeave> LeaveHeads { get; set; } = new();
        public Dictionary<string, College> Colleges { get; set; } = new();

        public static CollegeStore Load(string path)
        {
            return JsonSerializer.Deserialize<CollegeStore>(File.ReadAllText(path), new JsonSerializerOptions(JsonSerializerDefaults.Web));
        }
    }

    public class College
    {
        public List<LoginInfo> Users { get; set; } = new();
        public List<CourseList> Courses { get; set; } = new();
        public List<Subject> Subjects { get; set; } = new();
        public List<SessionList> Sessions { get; set; } = new();
        public List<Student> Students { get; set; } = new();
        public List<BusRoute> Routes { get; set; } = new();
        public List<TopicRow> Topics { get; set; } = new();
        public List<PlanRow> Plans { get; set; } = new();
        public List<Empleave> Leaves { get; set; } = new();
        public List<Stuleave> StudentLeaves { get; set; } = new();
        public List<AlertRow> Alerts { get; set; } = new();
        public List<Downloads> Downloads { get; set; } = new();
        public List<Sheet> Sheets { get; set; } = new();
    }

    public class Subject : SubjectList
    {
        public int Courseid { get; set; }
        public int Empcode { get; set; }
    }

    public class Student : MastudentsList
    {
        public string Rollno { get; set; }
        public int Courseid { get; set; }
        public int Hostalid { get; set; }
        public string Routecode { get; set; }
    }

    public class BusRoute : RouteViewApp
    {
        public int Userid { get; set; }
    }

    public class TopicRow : Selecttopics
    {
        public int Courseid { get; set; }
        public int Subjectid { get; set; }
        public List<string> Subtopics { get; set; } = new();
    }

    public class PlanRow : Lectureplan
    {
        public int Id { get; set; }
    }

    public class AlertRow : AlertList
    {
        public int Empcode { get; set; }
    }

    public class Sheet
    {
        public int Id { get; set; }
        public DateTime Adate { get; set; }
        public string Atntype { get; set; }
        public int Atnby { get; set; }
        public string Tsession { get; set; }
        public string Sname { get; set; }
        public List<AtnViewList> Rows { get; set; } = new();
    }

    // The JSON shape of the app's PrivaVel.Models.Empleave (a staff leave).
    public class Empleave
    {
        public int Id { get; set; }
        public int Empno { get; set; }
        public int? Altteacher { get; set; }
        public string Altapprove { get; set; }
        public string Altapproveon { get; set; }
        public string Fdate { get; set; }
        public string Tdate { get; set; }
        public string Remarks { get; set; }
        public string Adminremarks { get; set; }
        public string Isapprove { get; set; }
        public DateTime? Cdate { get; set; }
        public byte[] Proofdoc { get; set; }
        public string Mimetype { get; set; }
        public string Filename { get; set; }
        public string Leavetype { get; set; }
        public string Fromtime { get; set; }
        public string Totime { get; set; }
        public string Teachername1 { get; set; }
        public string Teachername2 { get; set; }
        public string Inhospital1 { get; set; }
        public string Inhospital2 { get; set; }
        public string Approvehos { get; set; }
        public string Apphoson { get; set; }
        public int? Appbyhos { get; set; }
        public string Hosremarks { get; set; }
    }

    // The JSON shape of the app's PrivaVel.Models.Stuleave (a student's leave).
    public class Stuleave
    {
        public int Id { get; set; }
        public string Regno { get; set; }
        public string Fdate { get; set; }
        public string Tdate { get; set; }
        public string Leavetype { get; set; }
        public string Sturemarks { get; set; }
        public string Adminremarks { get; set; }
        public string Isapprove { get; set; }
        public string Isforward { get; set; }
        public string Hostalok { get; set; }
        public string Updateon { get; set; }
        public string Updateby { get; set; }
        public string Name { get; set; }
        public string Fname { get; set; }
        public string Rollno { get; set; }
        public string Course { get; set; }
        public int? Hostalid { get; set; }
        public string FromLeave { get; set; }
        public string ToLeave { get; set; }
    }
}
