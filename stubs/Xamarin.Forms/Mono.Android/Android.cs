// Stand-in for Mono.Android: the few Android types that the head's start and its generated resources use.
using System;

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Content
{
    public class Context
    {
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
    }

    public class Activity : Android.Content.Context
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
