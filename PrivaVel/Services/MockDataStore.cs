/*
 * Wraps one HttpClient around a REST backend for leave, attendance, lecture-plan, student, course
 * and alert data. Each public method builds a URL from RestUrl, a fixed route and values read from
 * MyUtils or its own parameters, sends a GET or a JSON POST, and turns the reply into a model, a
 * string or a number. RestUrl starts at the RESTURL1 value and is switched among three addresses
 * by SetService, so that call must come before any request meant for the second or third backend.
 * Every method first checks Xamarin.Essentials connectivity and, when offline or on a non-success
 * status, returns a fallback such as an empty list, a new object, an empty string or "0". Only
 * some methods catch exceptions; the rest pass timeouts, network errors and deserialization errors
 * to the caller.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json;
using Ixmenia.Shared;
using System.Net;
using PrivaVel.Models;
using Xamarin.Essentials;
namespace PrivaVel.Services
{
    /// <summary>
    /// Holds no cached data; all state is the shared HttpClient and the chosen base address, so one
    /// instance can serve every screen as long as SetService has been called for the right college.
    /// </summary>
    public class MockDataStore
    {
        /// <summary>
        /// Created once in the constructor and reused by every request, so its 20-second timeout
        /// applies to each call, and a timeout surfaces as a TaskCanceledException.
        /// </summary>
        HttpClient client;
        /// <summary>
        /// The active base address that every method prefixes to its route; it is not readonly
        /// because SetService overwrites it. It starts with the same value as RestUrl1, so requests
        /// go to the first backend until SetService picks another.
        /// </summary>
        public string RestUrl = Environment.GetEnvironmentVariable("RESTURL1") ?? "https://api-a.college.example";
        /// <summary>
        /// The three readonly addresses are read from environment variables when the instance is
        /// constructed, each falling back to a built-in default when its variable is unset.
        /// </summary>
        public readonly string RestUrl1 = Environment.GetEnvironmentVariable("RESTURL1") ?? "https://api-a.college.example";
        public readonly string RestUrl2 = Environment.GetEnvironmentVariable("RESTURL2") ?? "https://api-b.college.example";
        public readonly string RestUrl3 = Environment.GetEnvironmentVariable("RESTURL3") ?? "https://api-c.college.example";
                       
        /// <summary>
        /// The handler is passed explicitly and the timeout is set here, before any request;
        /// HttpClient rejects a Timeout change once it has started sending requests.
        /// </summary>
        public MockDataStore()
        {
            client = new HttpClient(new HttpClientHandler());
            // Twenty seconds: hours, minutes and seconds given as 0, 0, 20.
            client.Timeout = new TimeSpan(0, 0, 20);

        }
        /// <summary>
        /// Maps a college code to one of the three base addresses with exact, case-sensitive
        /// comparisons. A value that matches none of the three, including null or "medical" in
        /// lower case, leaves RestUrl as it was; for example SetService("NURSING") followed by
        /// SetService("OTHER") keeps RestUrl2.
        /// </summary>
        public void SetService(string college)
        {
            if (college == "MEDICAL")
                RestUrl = RestUrl1;
            if (college == "NURSING")
                RestUrl = RestUrl2;
            if (college == "BED")
                RestUrl = RestUrl3;
        }
        /// <summary>
        /// Posts the serialized LoginInfo and returns the server's LoginInfo on a 2xx reply.
        /// Offline or a non-success status yields a fresh LoginInfo, so callers tell failure apart
        /// by its default field values. Network errors and timeouts are not caught here and reach
        /// the caller.
        /// </summary>
        public async Task<LoginInfo> Login(LoginInfo info)
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // The string passed to string.Format has no placeholders, so the string.Empty
                // argument is ignored and the URL is simply RestUrl plus the route.
                var uri = new Uri(string.Format(RestUrl + "/teacher/Login/", string.Empty));

                var content = new StringContent(JsonConvert.SerializeObject(info), Encoding.UTF8, "application/json");
                HttpResponseMessage response = null;

                response = await client.PostAsync(uri, content);

                if (response.IsSuccessStatusCode)
                {
                    // If the body is the JSON literal null, Json.NET returns null here rather than
                    // a new LoginInfo.
                    return JsonConvert.DeserializeObject<LoginInfo>(await response.Content.ReadAsStringAsync());

                }
            }
            return new LoginInfo();
        }
        /// <summary>
        /// Unlike Login, returns the raw response body whatever the status code, so an error page
        /// or error JSON from the server comes back as the result string. An empty string means
        /// offline or an exception.
        /// </summary>
        public async Task<string> PostLeave(Empleave info)
        {
            // Connectivity is read once before the try, so the offline branch and the exception
            // branch both fall through to the same empty-string return.
            var current = Connectivity.NetworkAccess;
            try
            {
                if (current == NetworkAccess.Internet)
                {
                    var uri = new Uri(string.Format(RestUrl + "/teacher/PostLeave/", string.Empty));

                    var content = new StringContent(JsonConvert.SerializeObject(info), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(uri, content);
                    return await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
            }
            return "";
        }
        /// <summary>
        /// Same flow as PostLeave but sent to the hospital-leave confirmation route: the body is
        /// returned regardless of status, and an empty string covers offline and exceptions.
        /// </summary>
        public async Task<string> UpdateHospitalLeave(Empleave info)
        {
            var current = Connectivity.NetworkAccess;
            try
            {
                if (current == NetworkAccess.Internet)
                {
                    var uri = new Uri(string.Format(RestUrl + "/teacher/ConfirmHospitalLeave/", string.Empty));

                    var content = new StringContent(JsonConvert.SerializeObject(info), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(uri, content);
                    return await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
            }
            return "";
        }
        /// <summary>
        /// Sends the leave id and the inhos flag as query values on a GET. GetStringAsync throws on
        /// a non-success status, and the catch turns that into an empty string, so an empty string
        /// here also means the server refused the request.
        /// </summary>
        public async Task<string> UpdateConfirmLeave(int id, string inhos)
        {
            var current = Connectivity.NetworkAccess;
            try
            {
                if (current == NetworkAccess.Internet)
                {
                    // string.Format is called with the finished URL as its format string, so a
                    // brace inside inhos would make it throw FormatException, which the catch
                    // below also turns into an empty string.
                    var uri = new Uri(string.Format(RestUrl + $"/teacher/ConfirmLeave?id={id}&inhos={inhos}"));

                    return await client.GetStringAsync(uri);
                }
            }
            catch (Exception ex)
            {
            }
            return "";
        }
        /// <summary>
        /// Returns the leave alerts for the employee in MyUtils.EmpCode. Offline, a non-success
        /// status or any exception, including a malformed body, all produce an empty list, so
        /// callers cannot tell "no alerts" from a failure.
        /// </summary>
        public async Task<IEnumerable<Empleave>> GetLeaveAlerts()
        {
            var current = Connectivity.NetworkAccess;
            try
            {
                if (current == NetworkAccess.Internet)
                {
                    // EmpCode is concatenated as it is, so it must already be valid in a query
                    // string; it is not escaped.
                    var uri = new Uri(string.Format(RestUrl + $"/teacher/GetLeaveAlerts?empno=" + MyUtils.EmpCode));
                   var response = await client.GetAsync(uri);
                    if (response.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<List<Empleave>>(await response.Content.ReadAsStringAsync());
                    }

                }
            }
            catch (Exception ex)
            {
            }
            return new List<Empleave>();
        }
        /// <summary>
        /// Same pattern as GetLeaveAlerts, but the route takes the code under the empcode parameter
        /// name rather than empno.
        /// </summary>
        public async Task<IEnumerable<BalanceLeave>> GetBalanceLeave()
        {
            var current = Connectivity.NetworkAccess;
            try
            {
                if (current == NetworkAccess.Internet)
                {
                    var uri = new Uri(string.Format(RestUrl + $"/teacher/GetBalanceLeave?empcode=" + MyUtils.EmpCode));
                    var response = await client.GetAsync(uri);
                    if (response.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<List<BalanceLeave>>(await response.Content.ReadAsStringAsync());
                    }

                }
            }
            catch (Exception ex)
            {
            }
            return new List<BalanceLeave>();
        }
        /// <summary>
        /// Fetches the leave records under the GetLeaves route for MyUtils.EmpCode; every failure
        /// path collapses to an empty list.
        /// </summary>
        public async Task<IEnumerable<Empleave>> GetEmpLeaves()
        {
            var current = Connectivity.NetworkAccess;
            try
            {
                if (current == NetworkAccess.Internet)
                {
                    var uri = new Uri(string.Format(RestUrl + $"/teacher/GetLeaves?empno=" + MyUtils.EmpCode));
                    var response = await client.GetAsync(uri);
                    if (response.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<List<Empleave>>(await response.Content.ReadAsStringAsync());
                    }

                }
            }
            catch (Exception ex)
            {
            }
            return new List<Empleave>();
        }

        /// <summary>
        /// Fetches hospital-leave records for MyUtils.EmpCode; the result is what
        /// UpdateHospitalLeave later posts back to confirm. Failures return an empty list.
        /// </summary>
        public async Task<IEnumerable<Empleave>> GetHospitalLeaves()
        {
            var current = Connectivity.NetworkAccess;
            try
            {
                if (current == NetworkAccess.Internet)
                {
                    var uri = new Uri(string.Format(RestUrl + $"/teacher/GetHospitalLeave?empcode=" + MyUtils.EmpCode));
                    var response = await client.GetAsync(uri);
                    if (response.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<List<Empleave>>(await response.Content.ReadAsStringAsync());
                    }

                }
            }
            catch (Exception ex)
            {
            }
            return new List<Empleave>();
        }
        /// <summary>
        /// Same as GetEmpLeaves but against the GetMyLeaves route; the two differ only in the
        /// server-side query.
        /// </summary>
        public async Task<IEnumerable<Empleave>> GetMyEmpLeaves()
        {
            var current = Connectivity.NetworkAccess;
            try
            {
                if (current == NetworkAccess.Internet)
                {
                    var uri = new Uri(string.Format(RestUrl + $"/teacher/GetMyLeaves?empno=" + MyUtils.EmpCode));
                    var response = await client.GetAsync(uri);
                    if (response.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<List<Empleave>>(await response.Content.ReadAsStringAsync());
                    }

                }
            }
            catch (Exception ex)
            {
            }
            return new List<Empleave>();
        }

        /// <summary>
        /// Reads the date from the student route, not a teacher one, and expects a JSON-encoded
        /// date. When offline it falls back to DateTime.Now, the device's local clock, so the
        /// caller cannot tell which source it got. Non-success statuses and unparsable bodies throw
        /// to the caller.
        /// </summary>
        public async Task<DateTime> GetServerDate()
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/student/GetServerDate", string.Empty));

                return JsonConvert.DeserializeObject<DateTime>(await client.GetStringAsync(uri));


            }
            return DateTime.Now;
        }
        /// <summary>
        /// Sends MyUtils.EmpCode as the id and returns the raw reply; an empty string means
        /// offline, while a non-success status throws from GetStringAsync.
        /// </summary>
        public async Task<string> UpdateAlerts()
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/UpdateAlert?id=" + MyUtils.EmpCode));

                return await client.GetStringAsync(uri);

            }
            return "";
        }
        /// <summary>
        /// Calls the same VerifyHostalLeave route as the method below, but without lid and action,
        /// passing only the three values taken from MyUtils.
        /// </summary>
        public async Task<string> VerifyLeave()
        {
            //parameters name is Uname, empcode and hid
            if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + "/teacher/VerifyHostalLeave?uname=" + MyUtils.Userid + "&empcode=" + MyUtils.EmpCode + "&hid=" + MyUtils.HostalId));

                return await client.GetStringAsync(uri);

            }
            return "";
        }
        /// <summary>
        /// lids and action are interpolated unescaped, so a list of ids must already be in a form
        /// the query string accepts. Like the other GetStringAsync calls, a non-success status
        /// throws rather than returning an empty string.
        /// </summary>
        public async Task<string> VerifyHostalLeave(string lids,string action)
        {
            //parameters name is Uname, empcode and hid
            if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/VerifyHostalLeave?uname={MyUtils.Userid}&empcode={MyUtils.EmpCode}&hid={MyUtils.HostalId}&lid={lids}&action={action}"));

                return await client.GetStringAsync(uri);

            }
            return "";
        }
        /// <summary>
        /// Uses the student downloads route and does not depend on MyUtils, so it returns the same
        /// list for any signed-in employee; non-success or offline gives an empty list.
        /// </summary>
        public async Task<IEnumerable<Downloads>> GetDocs()
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + "/student/GetDownloads", string.Empty));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<Downloads>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<Downloads>();
        }
        /// <summary>
        /// Returns the teachers linked to MyUtils.EmpCode; a non-success status or offline gives an
        /// empty list, while exceptions propagate.
        /// </summary>
        public async Task<IEnumerable<Teachers>> GetTeachers()
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GetTeachers?id=" + MyUtils.EmpCode));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<Teachers>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<Teachers>();
        }
        /// <summary>
        /// date1 and date2 are sent exactly as given, so the caller decides the date format the
        /// server expects; no conversion or escaping happens here.
        /// </summary>
        public async Task<IEnumerable<Teachers>> GetAlternateTeachers(string date1,string date2)
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GetAlternateTeachers?empcode={MyUtils.EmpCode}&date1={date1}&date2={date2}"));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<Teachers>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<Teachers>();
        }
        /// <summary>
        /// Returns the raw body on success and an empty string otherwise, so an empty result covers
        /// offline, rejected and server-error cases alike.
        /// </summary>
        public async Task<string> ChangePassword(ChangePassword info)
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + "/teacher/ChangePassword", string.Empty));

                var content = new StringContent(JsonConvert.SerializeObject(info), Encoding.UTF8, "application/json");
                HttpResponseMessage response = null;

                response = await client.PostAsync(uri, content);

                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStringAsync();

                }
            }
            return "";
        }
        /// <summary>
        /// The body is parsed as a JSON string, so the server must send a quoted value; an unquoted
        /// version number would make Json.NET throw to the caller.
        /// </summary>
        public async Task<string> GetAppVersion()
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + "/teacher/GetAppVersion", string.Empty));

                return JsonConvert.DeserializeObject<string>(await client.GetStringAsync(uri));


            }
            return "";
        }
        /// <summary>
        /// Deserializes straight from GetStringAsync, so a non-success status throws instead of
        /// producing an empty list.
        /// </summary>
        public async Task<IEnumerable<AlertList>> GetAlerts()
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GetAlerts?id=" + MyUtils.EmpCode));

                return JsonConvert.DeserializeObject<List<AlertList>>(await client.GetStringAsync(uri));
            }
            return new List<AlertList>();
        }
        /// <summary>
        /// Nullable ids are interpolated directly, so a null id is sent as an empty value, for
        /// example courseid=&amp;subjectid=7.
        /// </summary>
        public async Task<IEnumerable<Selecttopics>> GetTopics(int? cid, int? sid)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GetTopics?courseid={cid}&subjectid={sid}"));

                return JsonConvert.DeserializeObject<List<Selecttopics>>(await client.GetStringAsync(uri));
            }
            return new List<Selecttopics>();
        }
        /// <summary>
        /// Returns the subtopics for one topic id; offline gives an empty list and any HTTP or
        /// parse failure throws.
        /// </summary>
        public async Task<IEnumerable<SelectSubtopics>> GetSubTopics(int id)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GetSubTopics?id={id}"));

                return JsonConvert.DeserializeObject<List<SelectSubtopics>>(await client.GetStringAsync(uri));
            }
            return new List<SelectSubtopics>();
        }
        /// <summary>
        /// Filters by MyUtils.LoginId rather than EmpCode, so plans belong to the login account.
        /// </summary>
        public async Task<IEnumerable<LectureplansView>> GetMyPlans()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/MyPlans?userid={MyUtils.LoginId}"));

                return JsonConvert.DeserializeObject<List<LectureplansView>>(await client.GetStringAsync(uri));
            }
            return new List<LectureplansView>();
        }
        /// <summary>
        /// Issues the delete as a GET and returns the server's reply text; string.Empty means
        /// offline, and a non-success status throws.
        /// </summary>
        public async Task<string> DeletePlan(int id)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/DeletePlan?id={id}"));

                return await client.GetStringAsync(uri);
            }
            return string.Empty;
        }
        /// <summary>
        /// The success body is parsed as a JSON string, unlike UpdateAtn and PostPlan which return
        /// the body unparsed. "0" is the fallback for offline and non-success.
        /// </summary>
        public async Task<string> GenAtn(Attendance atn)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + "/teacher/GenAtn/", string.Empty));

                var content = new StringContent(JsonConvert.SerializeObject(atn), Encoding.UTF8, "application/json");
                HttpResponseMessage response = null;

                response = await client.PostAsync(uri, content);

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                }
            }
            return "0";
        }
        /// <summary>
        /// Posts the whole sequence as one JSON array; an empty sequence is sent as []. Returns the
        /// raw body on success and "0" otherwise.
        /// </summary>
        public async Task<string> UpdateAtn(IEnumerable<AtnViewList> atn)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + "/teacher/UpdateAttendance/", string.Empty));

                var content = new StringContent(JsonConvert.SerializeObject(atn), Encoding.UTF8, "application/json");
                HttpResponseMessage response = null;

                response = await client.PostAsync(uri, content);

                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStringAsync();

                }
            }
            return "0";
        }
        /// <summary>
        /// Returns the raw body on success and "0" when offline or on a non-success status, so
        /// callers compare against "0" to detect failure.
        /// </summary>
        public async Task<string> PostPlan(Lectureplan plan)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + "/teacher/PostPlan/", string.Empty));

                var content = new StringContent(JsonConvert.SerializeObject(plan), Encoding.UTF8, "application/json");
                HttpResponseMessage response = null;

                response = await client.PostAsync(uri, content);

                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStringAsync();

                }
            }
            return "0";
        }
        /// <summary>
        /// Has no per-user parameter, so the same list comes back for every caller of a given
        /// backend.
        /// </summary>
        public async Task<IEnumerable<Macompanies>> GetMyCampus()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + "/teacher/GetCompanies", string.Empty));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<Macompanies>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<Macompanies>();
        }
        /// <summary>
        /// Sends MyUtils.EmpCode and the attendance type atype; the reply is a list of chart
        /// points, empty on failure.
        /// </summary>
        public async Task<IEnumerable<AtnChart>> GenChart(string atype)
        {

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GenChart?empcode={MyUtils.EmpCode}&atype={atype}"));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<AtnChart>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<AtnChart>();
        }
        /// <summary>
        /// All three arguments are concatenated without escaping; a non-success status or offline
        /// gives an empty list, while network errors propagate.
        /// </summary>
        public async Task<IEnumerable<AtnChart>> GenAtnSummarybyStudent(string regno, string atype, string mdate)
        {

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + "/teacher/GenAtnSummarybyStudent?regno=" + regno +"&atype="+ atype +"&mdate="+mdate));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<AtnChart>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<AtnChart>();
        }
        /// <summary>
        /// Returns student leave requests for MyUtils.EmpCode; compare GetStuLeaveList, which hits
        /// a separate route with the same parameter.
        /// </summary>
        public async Task<IEnumerable<Stuleave>> GetStuLeave()
        {

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GetStuLeave?empcode={MyUtils.EmpCode}"));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<Stuleave>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<Stuleave>();
        }
        /// <summary>
        /// Parses the body with Convert.ToInt32, so a body such as "5" gives 5. A non-numeric body
        /// throws FormatException, which the catch turns into 0, so 0 means no leaves, offline or
        /// failure alike.
        /// </summary>
        public async Task<int> GetStuLeaveCount()
        {
            var current = Connectivity.NetworkAccess;
            try
            {
                if (current == NetworkAccess.Internet)
                {
                    var uri = new Uri(string.Format(RestUrl + $"/teacher/GetStuLeaveCount?empcode=" + MyUtils.EmpCode));

                    // A non-success status throws from GetStringAsync and also lands in the catch,
                    // returning 0.
                    return Convert.ToInt32(await client.GetStringAsync(uri));
                }
            }
            catch (Exception ex)
            {

                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Same parameter and fallback as GetStuLeave but a different route, so the two can return
        /// different sets of requests.
        /// </summary>
        public async Task<IEnumerable<Stuleave>> GetStuLeaveList()
        {

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GetStuLeavelist?empcode=" + MyUtils.EmpCode));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<Stuleave>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<Stuleave>();
        }
        /// <summary>
        /// Uses the student summary route; mon and year are passed as plain integers, so March 2024
        /// becomes mon=3&amp;year=2024.
        /// </summary>
        public async Task<IEnumerable<AtnViewSummary>> GetAtnSmry(string regno, int mon, int year)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/student/GetAtnSummary?id={regno}&mon={mon}&year={year}"));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<AtnViewSummary>>(await response.Content.ReadAsStringAsync());
                }

            }
            return new List<AtnViewSummary>();
        }
        /// <summary>
        /// remarks is the only escaped value here: Uri.EscapeDataString turns spaces and ampersands
        /// into percent codes, and a null remark is sent as an empty string. The approver is taken
        /// from MyUtils.EmpCode. Returns the body on success, or an empty string when offline or on
        /// a non-success status.
        /// </summary>
        public async Task<string> ApproveLeave(int id, string val, string remarks)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/StuLeaveApprove?id={id}&val={val}&updateby={MyUtils.EmpCode}&remarks={Uri.EscapeDataString(remarks ?? string.Empty)}"));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStringAsync();
                }

            }
            return "";
        }
        /// <summary>
        /// Sends only the leave id to the forward route and returns the body on success or an empty
        /// string otherwise.
        /// </summary>
        public async Task<string> ForwardLeave(int id, string val)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/StuLeaveForward?id={id}"));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStringAsync();
                }

            }
            return "";
        }
        /// <summary>
        /// Returns the dates with subject groupings that have attendance for MyUtils.EmpCode, or an
        /// empty list when offline or on a non-success status.
        /// </summary>
        public async Task<IEnumerable<SubListbyDate>> GetAtnDates()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GetAtnDates?empcode={MyUtils.EmpCode}"));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<SubListbyDate>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<SubListbyDate>();
        }
        /// <summary>
        /// Returns a new RouteViewApp, not null, when offline or on a non-success status, so
        /// callers detect failure through its default fields.
        /// </summary>
        public async Task<RouteViewApp> GetRoute()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GetRoute?id={MyUtils.LoginId}"));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<RouteViewApp>(await response.Content.ReadAsStringAsync());
                }
            }
            return new RouteViewApp();
        }
        /// <summary>
        /// id is the attendance record id sent as atn; the rows returned have the same type
        /// UpdateAtn posts back.
        /// </summary>
        public async Task<IEnumerable<AtnViewList>> GetAtnView(int id)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GetAttendance?atn={id}"));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<AtnViewList>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<AtnViewList>();
        }


        /// <summary>
        /// date and sname are concatenated without escaping, so a student name with spaces or an
        /// ampersand reaches the server unencoded or split.
        /// </summary>
        public async Task<IEnumerable<Students>> GetAtnbyDate(string date,string sname)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GetAtnByDate?empcode=" + MyUtils.EmpCode + "&date=" + date + "&sname=" + sname));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<Students>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<Students>();
        }
        /// <summary>
        /// Looks up one student's attendance by regno, scoped to MyUtils.EmpCode; an empty list
        /// means offline or a non-success status.
        /// </summary>
        public async Task<IEnumerable<Students>> GetAtnbyStu(string regno)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GetAtnByStu?empcode=" + MyUtils.EmpCode + "&regno=" + regno));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<Students>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<Students>();
        }


        /// <summary>
        /// Sends MyUtils.LoginId under the empcode parameter, plus the session and MyUtils.College,
        /// so the result depends on both the login and the selected college.
        /// </summary>
        public async Task<IEnumerable<MastudentsList>> GetStudents(string session)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GetStudents?empcode=" + MyUtils.LoginId + $"&session=" + session +"&college="+MyUtils.College));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<MastudentsList>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<MastudentsList>();
        }
        /// <summary>
        /// Returns the courses for MyUtils.EmpCode; the id of a chosen course is what GetSubjects
        /// expects next.
        /// </summary>
        public async Task<IEnumerable<CourseList>> GetCourses()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GetCourses?empcode=" + MyUtils.EmpCode));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<CourseList>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<CourseList>();
        }


        /// <summary>
        /// The id argument is sent as courseid alongside MyUtils.EmpCode; failures give an empty
        /// list.
        /// </summary>
        public async Task<IEnumerable<SubjectList>> GetSubjects(int id)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GetSubjects?empcode=" + MyUtils.EmpCode + "&courseid=" + id));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<SubjectList>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<SubjectList>();
        }
        /// <summary>
        /// Sends a fixed query with id=0 to the GeSessions route and returns the session list, or
        /// an empty list when offline or on a non-success status.
        /// </summary>
        public async Task<IEnumerable<SessionList>> GetSessions(int id)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var uri = new Uri(string.Format(RestUrl + $"/teacher/GeSessions?id=0"));

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<SessionList>>(await response.Content.ReadAsStringAsync());
                }
            }
            return new List<SessionList>();
        }

    }
}
