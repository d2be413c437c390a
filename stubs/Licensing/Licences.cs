// Stand-in: the licence server, which refuses every licence, and the program's settings.
using System;
using System.Collections.Generic;
using System.Configuration;
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenseInterfaces
{
    [Flags]
    public enum NoiseFigureType { None = 0, AFP = 1, Mixer = 2, Measurement2FP = 4 }

    public interface ILogicalLicenseInfo
    {
        bool State { get; }
        object Property { get; }
    }

    public interface ILogicalLicenseProperty<T>
    {
        T Value { get; }
    }
}

namespace Agilent.SA.LicenseHandlerInterfaces
{
    public interface ILicenseHandler
    {
        ILogicalLicenseInfo GetLicenseInfo(string feature);
        void Subscribe(string feature, EventHandler handler);
    }

    public static class LicenseHandlerHelper
    {
        private static readonly RefusingLicenseHandler s_handler = new RefusingLicenseHandler();

        public static ILicenseHandler GetLicenseHandler()
        {
            return s_handler;
        }

        /// <summary>A licence of the feature changed: invokes the handlers subscribed to it.</summary>
        public static void NotifyLicenseChanged(string feature)
        {
            EventHandler handlers;
            lock (s_handler.Subscribers)
                s_handler.Subscribers.TryGetValue(feature, out handlers);
            handlers?.Invoke(s_handler, EventArgs.Empty);
        }

        private class RefusingLicenseHandler : ILicenseHandler
        {
            public readonly Dictionary<string, EventHandler> Subscribers = new Dictionary<string, EventHandler>();

            public ILogicalLicenseInfo GetLicenseInfo(string feature)
            {
                return null;
            }

            public void Subscribe(string feature, EventHandler handler)
            {
                lock (Subscribers)
                {
                    Subscribers.TryGetValue(feature, out EventHandler handlers);
                    Subscribers[feature] = handlers + handler;
                }
            }
        }
    }
}

namespace Agilent.SA.Utils
{
    public static class LicenseUtil
    {
        public static ILogicalLicenseInfo GetLicenseInfo(string feature)
        {
            return null;
        }

        public static bool IsDiskAccessAllowed
        {
            get { return false; }
        }
    }

    /// <summary>The program's appSettings.</summary>
    public class AssemblySettings
    {
        public string this[string key]
        {
            get { return ConfigurationManager.AppSettings[key]; }
        }
    }
}
