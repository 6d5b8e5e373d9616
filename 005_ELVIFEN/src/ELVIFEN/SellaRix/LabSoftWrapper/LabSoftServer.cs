using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ELVIFEN.SellaRix.LabSoftWrapper
{
    /// <summary>
    /// The camera program's ActiveX server, created by its ProgId and opened on first use, and the cameras made on it.
    /// LabSoftServers[0] and LabSoft are the same object.
    /// </summary>
    public static class LabSoftServer
    {
        public const string ProgId = "LabSoftAxServer.LMKAxServer";

        private static readonly object serverlock = new object();
        private static List<lmk4Lib.ILMKAxServer> _labSoftServers;
        private static readonly List<LabSoftCamera> cameras = new List<LabSoftCamera>();

        public static List<lmk4Lib.ILMKAxServer> LabSoftServers
        {
            get
            {
                lock (serverlock)
                {
                    if (_labSoftServers == null)
                    {
                        _labSoftServers = new List<lmk4Lib.ILMKAxServer>() { CreateServer(ProgId) };
                        CheckPossibleError(_labSoftServers[0].iOpen());
                    }
                    return _labSoftServers;
                }
            }
        }

        public static lmk4Lib.ILMKAxServer LabSoft { get => LabSoftServers[0]; }

        /// <summary>
        /// COM finds the server by its ProgId. Without COM (Mono: GetTypeFromProgID throws) the server is a .NET class
        /// carrying that ProgId (or named so) in a loaded assembly, or in the assembly named like the ProgId's first part.
        /// </summary>
        private static lmk4Lib.ILMKAxServer CreateServer(string progid)
        {
            Type type = null;
            try
            {
                type = Type.GetTypeFromProgID(progid);
            }
            catch (Exception)
            {
                type = FindServerType(progid);
                if (type == null)
                {
                    try
                    {
                        Assembly.Load(progid.Split('.')[0]);
                    }
                    catch (Exception ex)
                    {
                        LabSoftCamera.log.Warn($"no server assembly for {progid}: {ex.Message}");
                    }
                    type = FindServerType(progid);
                }
            }
            if (type == null)
            {
                throw new COMException($"ActiveX server \"{progid}\" is not registered");
            }
            return (lmk4Lib.ILMKAxServer)Activator.CreateInstance(type);
        }

        private static Type FindServerType(string progid)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(t => typeof(lmk4Lib.ILMKAxServer).IsAssignableFrom(t) && !t.IsInterface
                    && (t.FullName == progid || t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(p => p.Value == progid)));
        }

        /// <summary>
        /// 0 is OK; any other code is logged with the server's error text.
        /// </summary>
        public static bool CheckPossibleError(int returncode)
        {
            if (returncode == 0)
            {
                return true;
            }
            string information = "";
            LabSoft.iGetErrorInformation(ref information);
            LabSoftCamera.log.Error($"LabSoft returned {returncode}: {information}");
            return false;
        }

        /// <summary>
        /// The camera already made for this camera, lens and folder, else a new one on the folder.
        /// </summary>
        public static LabSoftCamera GetCamera(string cameraname, string lensname, string path)
        {
            LabSoftCamera camera;
            lock (cameras)
            {
                camera = cameras.FirstOrDefault(c => c.CameraName == cameraname && c.LensName == lensname && c.Path == path);
            }
            return camera ?? new LabSoftCamera(path);
        }

        public static void CameraInstanceCreated(LabSoftCamera camera)
        {
            lock (cameras)
            {
                cameras.Add(camera);
            }
        }
    }
}
