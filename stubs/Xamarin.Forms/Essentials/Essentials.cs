// Stand-in for Xamarin.Essentials: device services backed by the device stand-in's folder and state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    // What the device stand-in sets: its folder, its network, its manifest, and what it was asked to open.
    static class DeviceState
    {
        public static string Folder = Path.Combine(Path.GetTempPath(), "privavel-device");
        public static bool Online = true;
        public static string VersionCode = "1", VersionName = "1.0";
        public static readonly List<string> Opened = new List<string>();
    }

    public static class Platform
    {
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
        {
            Directory.CreateDirectory(DeviceState.Folder);
        }
    }

    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => DeviceState.Online ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public static class VersionTracking
    {
        public static string CurrentBuild => DeviceState.VersionCode;
        public static string CurrentVersion => DeviceState.VersionName;
    }

    public static class Preferences
    {
        static string File => Path.Combine(DeviceState.Folder, "preferences.json");

        static Dictionary<string, string> Load() => System.IO.File.Exists(File)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
            : new Dictionary<string, string>();

        static void Save(Dictionary<string, string> values) => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(values));

        public static string Get(string key, string defaultValue) => Load().TryGetValue(key, out var v) ? v : defaultValue;

        public static int Get(string key, int defaultValue) => Load().TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;

        public static void Set(string key, string value)
        {
            var values = Load();
            values[key] = value;
            Save(values);
        }

        public static void Set(string key, int value) => Set(key, value.ToString());

        public static void Clear() => Save(new Dictionary<string, string>());
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        /// <summary>
        /// launchMode is ignored and no browser opens; the URI is only recorded.
        /// </summary>
        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode = BrowserLaunchMode.SystemPreferred)
        {
            DeviceState.Opened.Add(uri.ToString());
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task<bool> OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task<bool> OpenAsync(Uri uri)
        {
            DeviceState.Opened.Add(uri.ToString());
            // Every URI is recorded and counts as opened, so the result is always true; on a
            // device it is false when no app can open it.
            return Task.FromResult(true);
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number) => DeviceState.Opened.Add("tel:" + number);
    }

    public static class FileSystem
    {
        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(DeviceState.Folder, "cache")).FullName;
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
        public string FileName => Path.GetFileName(FullPath);

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(System.IO.File.OpenRead(FullPath));
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }

    // The gallery is the device's Pictures folder; the device has no camera.
    public static class MediaPicker
    {
        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            var folder = Path.Combine(DeviceState.Folder, "Pictures");
            // No one chooses: the first file by name is returned, or null when there is none, as
            // when a person cancels.
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f).FirstOrDefault() : null;
            return Task.FromResult(file == null ? null : new FileResult(file));
        }

        /// <summary>
        /// Always throws, where Xamarin.Essentials throws this only on devices without a camera.
        /// </summary>
        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => throw new FeatureNotSupportedException();
    }
}
