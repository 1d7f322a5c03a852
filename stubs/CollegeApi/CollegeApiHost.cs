// Stand-in for the college group's REST API that PrivaVel's MockDataStore calls; serves each college from seed.json in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Ixmenia.Shared;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace CollegeApi
{
    public static class CollegeApiHost
    {
        static readonly (string Mark, string Name, string Color)[] Marks = { ("P", "Present", "green"), ("L", "Leave", "orange"), ("A", "Absent", "red") };

        // Loads a fresh store from seed.json and serves it at urls (port 0: a free one, read it from app.Urls).
        public static WebApplication Start(string urls)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(urls);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var store = CollegeStore.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            var gate = new SemaphoreSlim(1);
            foreach (var (name, college) in store.Colleges)
            {
                var group = app.MapGroup("/" + name);
                group.AddEndpointFilter(async (context, next) =>
                {
                    await gate.WaitAsync();
                    try
                    {
                        var result = await next(context);
                        return result is IEnumerable<object> rows ? rows.ToList() : result;
                    }
                    finally
                    {
                        gate.Release();
                    }
                });
                Map(group, store, college);
            }
            app.Start();
            return app;
        }

        static void Map(RouteGroupBuilder g, CollegeStore store, College c)
        {
            g.MapGet("/student/GetServerDate", () => Results.Json(Clock()));
            g.MapGet("/student/GetDownloads", () => c.Downloads);
            g.MapGet("/student/GetAtnSummary", (string id, int mon, int year) => Marks.Select(m => new AtnViewSummary
            {
                Atnname = m.Name,
                Colorcode = m.Color,
                Count = RowsOf(c, id).Count(x => x.Sheet.Adate.Month == mon && x.Sheet.Adate.Year == year && x.Row.Attendance == m.Mark)
            }));

            var t = g.MapGroup("/teacher");
            t.MapPost("/Login", (LoginInfo i) => c.Users
                .Where(u => string.Equals(u.LoginId, i.LoginId, StringComparison.OrdinalIgnoreCase) && u.Password == i.Password)
                .Select(u => new LoginInfo { Id = u.Id, LoginId = u.LoginId, EmpCode = u.EmpCode, LoginName = u.LoginName, LoginType = u.LoginType, Hostalid = u.Hostalid ?? 0 })
                .FirstOrDefault() ?? new LoginInfo());
            t.MapGet("/GetCompanies", () => store.Companies);
            t.MapGet("/GetAppVersion", () => Results.Json(store.Version));
            t.MapGet("/GetAlerts", (int id) => c.Alerts.Where(a => a.Empcode == id));
            t.MapGet("/UpdateAlert", (int id) =>
            {
                c.Alerts.Where(a => a.Empcode == id).ToList().ForEach(a => a.Isread = "Y");
                return "OK";
            });
            t.MapPost("/ChangePassword", (ChangePassword p) => Change(c.Users.Find(u => u.Id.ToString() == p.Id && (p.OldPassword == null || u.Password == p.OldPassword)), u => u.Password = p.NewPassword));

            t.MapPost("/PostLeave", (Empleave e) => PostLeave(store, c, e));
            foreach (var path in new[] { "/GetMyLeaves", "/GetLeaves" })
            {
                t.MapGet(path, (int empno) => Named(c, c.Leaves.Where(l => l.Empno == empno)));
            }
            t.MapGet("/GetBalanceLeave", (int empcode) => Balance(store, c, empcode, Clock().Year));
            t.MapGet("/GetLeaveAlerts", (int empno) => Named(c, c.Leaves.Where(l => l.Altteacher == empno && l.Altapprove != "Y" && l.Isapprove != "R")));
            t.MapGet("/ConfirmLeave", (int id, string inhos) => Change(c.Leaves.Find(l => l.Id == id), l =>
            {
                l.Altapprove = "Y";
                l.Altapproveon = Now();
                l.Inhospital2 = inhos;
            }));
            t.MapGet("/GetHospitalLeave", (int empcode) => c.Users.Exists(u => u.EmpCode == empcode && u.LoginType == "HOSPITAL")
                ? Named(c, c.Leaves.Where(l => (l.Inhospital1 == "Y" || l.Inhospital2 == "Y") && l.Approvehos == null))
                : Enumerable.Empty<Empleave>());
            t.MapPost("/ConfirmHospitalLeave", (Empleave e) => Change(c.Leaves.Find(l => l.Id == e.Id), l =>
            {
                l.Approvehos = e.Approvehos;
                l.Hosremarks = e.Hosremarks;
                l.Apphoson = e.Apphoson ?? Now();
                l.Appbyhos = e.Appbyhos;
            }));
            t.MapGet("/GetTeachers", (int id) => Teachers(c).Where(x => x.EmCd != id));
            t.MapGet("/GetAlternateTeachers", (int empcode, string date1, string date2) =>
            {
                DateTime from = Day(date1, "dd-MMM-yyyy"), to = Day(date2, "dd-MMM-yyyy");
                return Teachers(c).Where(x => x.EmCd != empcode && !c.Leaves.Exists(l => l.Empno == x.EmCd && Overlaps(l, from, to)));
            });

            t.MapGet("/GetCourses", (int empcode) => c.Courses.Where(x => c.Subjects.Exists(s => s.Empcode == empcode && s.Courseid == x.Id)));
            t.MapGet("/GetSubjects", (int empcode, int courseid) => c.Subjects.Where(s => s.Empcode == empcode && s.Courseid == courseid));
            t.MapGet("/GeSessions", () => c.Sessions);
            t.MapGet("/GetStudents", (int empcode, string session) => StudentsOf(c, c.Users.Find(u => u.Id == empcode))
                .Where(s => s.Stsession == session)
                .Select(s => With(s, x => x.Course = Cname(c, x.Courseid))));
            t.MapGet("/GetRoute", (int id) => c.Routes.Find(r => r.Userid == id) ?? new BusRoute());

            t.MapPost("/GenAtn", (Attendance a) => Results.Json(GenAtn(c, a).ToString()));
            t.MapGet("/GetAttendance", (int atn) => c.Sheets.Where(s => s.Id == atn).SelectMany(s => s.Rows).Select(r => With(r, x =>
            {
                var s = Stu(c, x.Regno);
                x.Name = s?.Name;
                x.Fname = s?.Fname;
                x.Rollno = s?.Rollno;
            })));
            t.MapPost("/UpdateAttendance", (List<AtnViewList> rows) =>
            {
                var marks = rows.ToDictionary(r => r.Id, r => r.Attendance);
                foreach (var row in c.Sheets.SelectMany(s => s.Rows).Where(r => marks.ContainsKey(r.Id)))
                {
                    row.Attendance = marks[row.Id];
                }
                return "OK";
            });
            t.MapGet("/GenChart", (int empcode, string atype) => c.Sheets
                .Where(s => s.Atnby == empcode && s.Atntype == atype && s.Adate == Clock().Date)
                .GroupBy(s => s.Sname)
                .Select(sheets => Chart(sheets.Key, sheets.SelectMany(s => s.Rows))));
            t.MapGet("/GetAtnDates", (int empcode) => c.Sheets.Where(s => s.Atnby == empcode)
                .Select(s => (s.Adate, s.Sname)).Distinct()
                .Select(s => new SubListbyDate { Adate = s.Adate, Subname = s.Sname }));
            t.MapGet("/GetAtnByDate", (int empcode, string date, string sname) => c.Sheets
                .Where(s => s.Atnby == empcode && s.Adate == Day(date, "M/d/yyyy") && s.Sname == sname)
                .SelectMany(s => s.Rows.Select(r => (Sheet: s, Row: r, Student: Stu(c, r.Regno))))
                .Select(x => new Students
                {
                    Name = x.Student?.Name,
                    Fname = x.Student?.Fname,
                    Rollno = x.Student?.Rollno,
                    Attendance = x.Row.Attendance,
                    Color = Color(x.Row.Attendance),
                    Adate = x.Sheet.Adate
                }));
            t.MapGet("/GetAtnByStu", (string regno) => RowsOf(c, regno).GroupBy(x => x.Sheet.Adate).Select(day => new Students
            {
                Name = Stu(c, regno)?.Name,
                Adate = day.Key,
                Subjects = day.Select(x => new StudentSubject { Sname = x.Sheet.Sname, Attendance = x.Row.Attendance, Color = Color(x.Row.Attendance) }).ToList()
            }));
            t.MapGet("/GenAtnSummarybyStudent", (string regno, string atype, string mdate) =>
            {
                var month = Day(mdate, "MMyyyy");
                return RowsOf(c, regno)
                    .Where(x => x.Sheet.Atntype == atype && x.Sheet.Adate.Month == month.Month && x.Sheet.Adate.Year == month.Year)
                    .GroupBy(x => x.Sheet.Sname)
                    .Select(rows => Chart(rows.Key, rows.Select(x => x.Row)));
            });

            t.MapGet("/GetStuLeave", (int empcode) => StudentLeaves(c, empcode, true));
            t.MapGet("/GetStuLeaveCount", (int empcode) => StudentLeaves(c, empcode, true).Count().ToString());
            t.MapGet("/GetStuLeavelist", (int empcode) => StudentLeaves(c, empcode, false));
            t.MapGet("/StuLeaveApprove", (int id, string val, string updateby, string remarks) => Change(c.StudentLeaves.Find(l => l.Id == id), l =>
            {
                if (val == "F")
                {
                    l.Isforward = "Y";
                }
                else
                {
                    l.Isapprove = val;
                }
                l.Adminremarks = remarks;
                l.Updateby = updateby;
                l.Updateon = Now();
            }));
            t.MapGet("/StuLeaveForward", (int id) => Change(c.StudentLeaves.Find(l => l.Id == id), l => l.Isforward = "Y"));
            t.MapGet("/VerifyHostalLeave", (string uname, int hid, string lid, string action) =>
            {
                var ids = lid?.Split(':', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
                foreach (var l in c.StudentLeaves.Where(l => l.Hostalok == null && (ids == null || ids.Contains(l.Id)) && hid > 0 && Stu(c, l.Regno)?.Hostalid == hid))
                {
                    l.Hostalok = action ?? "A";
                    l.Updateby = uname;
                    l.Updateon = Now();
                }
                return "OK";
            });

            t.MapGet("/GetTopics", (int? courseid, int? subjectid) => c.Topics
                .Where(x => x.Courseid == courseid && x.Subjectid == subjectid)
                .Select(x => With(x, y => y.Stopics = y.Subtopics.Count)));
            t.MapGet("/GetSubTopics", (int id) => c.Topics.Where(x => x.Id == id).SelectMany(x => x.Subtopics.Select(s => new SelectSubtopics
            {
                Cname = Cname(c, x.Courseid),
                Sname = Sname(c, x.Subjectid),
                Topic = x.Topic,
                Paprerno = x.Paprerno,
                Papergroup = x.Papergroup,
                Subtopics = s
            })));
            t.MapPost("/PostPlan", (PlanRow p) =>
            {
                p.Id = Next(c.Plans.Select(x => x.Id));
                c.Plans.Add(p);
                return "OK";
            });
            t.MapGet("/MyPlans", (int userid) => c.Plans.Where(p => p.Userid == userid).Select(p => new LectureplansView
            {
                Id = p.Id,
                Cname = Cname(c, p.Courseid),
                Sname = Sname(c, p.Subjectid),
                Topic = c.Topics.Find(x => x.Id == p.Topicid)?.Topic,
                Ldate = p.Ldate
            }));
            t.MapGet("/DeletePlan", (int id) => Change(c.Plans.Find(p => p.Id == id), p => c.Plans.Remove(p)));
        }

        static string PostLeave(CollegeStore store, College c, Empleave e)
        {
            DateTime from = Date(e.Fdate), to = Date(e.Tdate);
            if (to < from)
            {
                return "The leave ends before it starts.";
            }
            if (c.Leaves.Exists(l => l.Empno == e.Empno && Overlaps(l, from, to)))
            {
                return "A leave is already applied for these dates.";
            }
            var balance = Balance(store, c, e.Empno, from.Year).FirstOrDefault(b => b.Head == e.Leavetype);
            if (balance == null)
            {
                return "Unknown leave type.";
            }
            if (balance.Bal < Days(e))
            {
                return $"Only {balance.Bal} day(s) of {e.Leavetype} leave left.";
            }
            e.Id = Next(c.Leaves.Select(l => l.Id));
            e.Isapprove = "N";
            e.Cdate = Clock();
            e.Altapprove = e.Altteacher == null ? null : "N";
            c.Leaves.Add(e);
            return "OK";
        }

        static IEnumerable<BalanceLeave> Balance(CollegeStore store, College c, int empno, int year)
        {
            return store.LeaveHeads.Select(h =>
            {
                var taken = c.Leaves.Where(l => l.Empno == empno && l.Leavetype == h.Head && l.Isapprove != "R" && Date(l.Fdate).Year == year).Sum(Days);
                return new BalanceLeave { Head = h.Head, Allowed = h.Allowed, Leave = taken, Bal = h.Allowed - taken };
            });
        }

        // Makes (or finds) today's sheet for the attendance's students and answers its id.
        static int GenAtn(College c, Attendance a)
        {
            var route = c.Routes.Find(r => r.Userid == a.Userid);
            var (students, sname) = a.Atntype switch
            {
                "Hostal" => (c.Students.Where(s => s.Hostalid > 0 && s.Hostalid == a.Hostalid), "HOSTEL"),
                "Route" => (c.Students.Where(s => s.Routecode != null && s.Routecode == route?.Routecode), route?.Routename),
                _ => (c.Students.Where(s => s.Courseid == a.Courseid && s.Stsession == a.Tsession), Sname(c, a.Subjectid))
            };
            int.TryParse(a.Atnby, out var atnby);
            var sheet = c.Sheets.Find(s => s.Adate == Clock().Date && s.Atnby == atnby && s.Atntype == a.Atntype && s.Sname == sname && s.Tsession == a.Tsession);
            if (sheet == null)
            {
                var rowId = Next(c.Sheets.SelectMany(s => s.Rows).Select(r => r.Id));
                sheet = new Sheet
                {
                    Id = Next(c.Sheets.Select(s => s.Id)),
                    Adate = Clock().Date,
                    Atnby = atnby,
                    Atntype = a.Atntype,
                    Tsession = a.Tsession,
                    Sname = sname,
                    Rows = students.Select((s, i) => new AtnViewList { Id = rowId + i, Regno = s.Regno, Attendance = "P" }).ToList()
                };
                c.Sheets.Add(sheet);
            }
            return sheet.Id;
        }

        // The students a user answers for: a teacher's courses, a warden's hostel, a driver's route.
        static IEnumerable<Student> StudentsOf(College c, LoginInfo u)
        {
            return u?.LoginType switch
            {
                "TEACHER" => c.Students.Where(s => c.Subjects.Exists(x => x.Empcode == u.EmpCode && x.Courseid == s.Courseid)),
                "HOSTAL" => c.Students.Where(s => s.Hostalid > 0 && s.Hostalid == u.Hostalid),
                "DRIVER" => c.Students.Where(s => s.Routecode != null && c.Routes.Exists(r => r.Userid == u.Id && r.Routecode == s.Routecode)),
                _ => Enumerable.Empty<Student>()
            };
        }

        // Pending (open) or answered student leaves for an employee; a warden answers for the hostel, a teacher for the college.
        static IEnumerable<Stuleave> StudentLeaves(College c, int empcode, bool open)
        {
            var u = c.Users.Find(x => x.EmpCode == empcode);
            var regnos = StudentsOf(c, u).Select(s => s.Regno).ToHashSet();
            return c.StudentLeaves
                .Where(l => regnos.Contains(l.Regno) && open == (u.LoginType == "HOSTAL" ? l.Hostalok == null : l.Isapprove == "N" && l.Isforward != "Y"))
                .Select(l => With(l, x =>
                {
                    var s = Stu(c, x.Regno);
                    x.Name = s?.Name;
                    x.Fname = s?.Fname;
                    x.Rollno = s?.Rollno;
                    x.Course = Cname(c, s?.Courseid);
                    x.Hostalid = s?.Hostalid;
                    x.FromLeave = Date(x.Fdate).ToString("dd-MM-yyyy");
                    x.ToLeave = Date(x.Tdate).ToString("dd-MM-yyyy");
                }));
        }

        static IEnumerable<Empleave> Named(College c, IEnumerable<Empleave> leaves)
        {
            return leaves.Select(l => With(l, x =>
            {
                x.Teachername1 = Name(c, x.Empno);
                x.Teachername2 = Name(c, x.Altteacher);
            }));
        }

        static IEnumerable<Teachers> Teachers(College c)
        {
            return c.Users.Where(u => u.LoginType == "TEACHER").Select(u => new Teachers { EmCd = u.EmpCode ?? 0, EmNm = u.LoginName });
        }

        static IEnumerable<(Sheet Sheet, AtnViewList Row)> RowsOf(College c, string regno)
        {
            return c.Sheets.SelectMany(s => s.Rows.Where(r => r.Regno == regno).Select(r => (s, r)));
        }

        static AtnChart Chart(string sname, IEnumerable<AtnViewList> rows)
        {
            return new AtnChart
            {
                Sname = sname,
                Present = rows.Count(r => r.Attendance == "P"),
                Leave = rows.Count(r => r.Attendance == "L"),
                Absent = rows.Count(r => r.Attendance == "A")
            };
        }

        static string Change<T>(T item, Action<T> change) where T : class
        {
            if (item == null)
            {
                return "No such record.";
            }
            change(item);
            return "OK";
        }

        static T With<T>(T item, Action<T> change)
        {
            change(item);
            return item;
        }

        static bool Overlaps(Empleave l, DateTime from, DateTime to) => l.Isapprove != "R" && Date(l.Fdate) <= to && Date(l.Tdate) >= from;
        static int Days(Empleave l) => (Date(l.Tdate) - Date(l.Fdate)).Days + 1;
        static DateTime Date(string text) => DateTime.Parse(text, CultureInfo.InvariantCulture).Date;
        static DateTime Day(string text, string format) => DateTime.ParseExact(text, format, CultureInfo.InvariantCulture);
        static string Now() => Clock().ToString("dd-MM-yyyy HH:mm");
        static DateTime Clock() => DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);
        static int Next(IEnumerable<int> ids) => ids.DefaultIfEmpty().Max() + 1;
        static string Color(string mark) => Marks.FirstOrDefault(m => m.Mark == mark).Color;
        static Student Stu(College c, string regno) => c.Students.Find(s => s.Regno == regno);
        static string Cname(College c, int? id) => c.Courses.Find(x => x.Id == id)?.Cname;
        static string Sname(College c, int? id) => c.Subjects.Find(x => x.Id == id)?.Sname;
        static string Name(College c, int? empcode) => c.Users.Find(u => u.EmpCode == empcode)?.LoginName;
    }
}
