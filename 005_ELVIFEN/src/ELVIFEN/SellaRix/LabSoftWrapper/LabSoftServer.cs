using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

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
        /// carrying that ProgId (or named so) in a loaded assembly, or in the assembly named like the ProgId's first part
        /// (beside the program).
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
            var server = Activator.CreateInstance(type);
            return server as lmk4Lib.ILMKAxServer ?? (lmk4Lib.ILMKAxServer)new DispatchCaller(server).GetTransparentProxy();
        }

        /// <summary>
        /// Calls the server's member that has the same DispId, as IDispatch does for a dispatch interface. Needed where the
        /// server is a .NET class that carries the DispIds on its own members (no COM here).
        /// </summary>
        private class DispatchCaller : RealProxy
        {
            private readonly object server;
            private readonly Dictionary<int, MethodInfo> members;

            public DispatchCaller(object server) : base(typeof(lmk4Lib.ILMKAxServer))
            {
                this.server = server;
                members = server.GetType().GetMethods()
                    .Where(m => m.GetCustomAttribute<DispIdAttribute>() != null)
                    .GroupBy(m => m.GetCustomAttribute<DispIdAttribute>().Value).ToDictionary(g => g.Key, g => g.First());
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var args = call.Args;
                var result = members[call.MethodBase.GetCustomAttribute<DispIdAttribute>().Value].Invoke(server, args);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }

        private static Type FindServerType(string progid)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(t => t.IsClass && (t.FullName == progid || t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(p => p.Value == progid)));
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
