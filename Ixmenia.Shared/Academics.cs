// The college group's shared models for courses, students, attendance and lecture plans (the app's Ixmenia.Shared library).
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ixmenia.Shared
{
    public class CourseList
    {
        public int Id { get; set; }
        public string Cname { get; set; }
    }

    public class SubjectList
    {
        public int Id { get; set; }
        public string Sname { get; set; }
        public string Intial { get; set; }
    }

    public class SessionList
    {
        public string Sesname { get; set; }
    }

    public class MastudentsList
    {
        public string Regno { get; set; }
        public string Name { get; set; }
        public string Fname { get; set; }
        public string Course { get; set; }
        public string Stsession { get; set; }
    }

    public class RouteViewApp
    {
        public string Routecode { get; set; }
        public string Routename { get; set; }
    }

    public class Attendance
    {
        public string Tsession { get; set; }
        public string Atnby { get; set; }
        public int Userid { get; set; }
        /// <summary>
        /// Subjectid, Courseid and Hostalid are nullable, so they stay null when not assigned.
        /// Userid is a plain int and starts at 0.
        /// </summary>
        public int? Subjectid { get; set; }
        public int? Courseid { get; set; }
        public string Subtype { get; set; }
        public string Atntype { get; set; }
        public int? Hostalid { get; set; }
        public string College { get; set; }
    }

    /// <summary>
    /// One row of an attendance sheet as bound to a list. Only Attendance raises PropertyChanged,
    /// so setting it after binding redraws the row, as UpdateAtn does from the tapped button's
    /// text. Changes to the other properties do not redraw the row.
    /// </summary>
    public class AtnViewList : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for Attendance. Writing this field directly skips the change event.
        /// </summary>
        string attendance;
        public int Id { get; set; }
        public string Regno { get; set; }
        public string Name { get; set; }
        public string Fname { get; set; }
        public string Rollno { get; set; }
        /// <summary>
        /// Raises the event on every set, even when the value is unchanged. nameof keeps the
        /// reported name in step if the property is renamed.
        /// </summary>
        public string Attendance { get => attendance; set { attendance = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Attendance))); } }
        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class Students
    {
        public string Name { get; set; }
        public string Fname { get; set; }
        public string Rollno { get; set; }
        public string Attendance { get; set; }
        public string Color { get; set; }
        public DateTime? Adate { get; set; }
        /// <summary>
        /// Starts as an empty list, so subjects can be added to a new Students without a null
        /// check. Assigning null to the property undoes that.
        /// </summary>
        public List<StudentSubject> Subjects { get; set; } = new List<StudentSubject>();
    }

    public class StudentSubject
    {
        public string Sname { get; set; }
        public string Attendance { get; set; }
        public string Color { get; set; }
    }

    public class AtnChart
    {
        public string Sname { get; set; }
        public int Present { get; set; }
        public int Leave { get; set; }
        public int Absent { get; set; }
    }

    public class AtnViewSummary
    {
        public string Atnname { get; set; }
        public int Count { get; set; }
        public string Colorcode { get; set; }
    }

    public class SubListbyDate
    {
        public DateTime? Adate { get; set; }
        public string Subname { get; set; }
    }

    public class Selecttopics
    {
        public int Id { get; set; }
        public string Topic { get; set; }
        public string Paprerno { get; set; }
        public string Papergroup { get; set; }
        public int Stopics { get; set; }
    }

    public class SelectSubtopics
    {
        public string Cname { get; set; }
        public string Sname { get; set; }
        public string Topic { get; set; }
        public string Paprerno { get; set; }
        public string Papergroup { get; set; }
        public string Subtopics { get; set; }
    }

    public class Lectureplan
    {
        public int? Courseid { get; set; }
        public int? Subjectid { get; set; }
        public int? Topicid { get; set; }
        public int Userid { get; set; }
        /// <summary>
        /// Ldate is a plain DateTime, so a plan built without one holds DateTime.MinValue.
        /// LectureplansView.Ldate is nullable and can be null instead.
        /// </summary>
        public DateTime Ldate { get; set; }
        public string Status { get; set; }
    }

    public class LectureplansView
    {
        public int Id { get; set; }
        public string Cname { get; set; }
        public string Sname { get; set; }
        public string Topic { get; set; }
        public DateTime? Ldate { get; set; }
    }
}
