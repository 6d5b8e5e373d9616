using System;
using System.Collections.Generic;

using System.IO;


namespace ELVIFEN.SellaRix.LabSoftWrapper
{
    /// <summary>
    /// Informations au sujet d'une caméra.
    /// 
    /// Une caméra est identifié par son nom.
    /// </summary>
    public class CameraFolder
    {
        /// <summary>
        /// Nom de la caméra (qui est le nom de son dossier)
        /// </summary>
        public string CameraName { get { return Path != null ? Path.Name : ""; } }


        private DirectoryInfo _path;
        public DirectoryInfo Path
        {
            get { return _path; }
            private set { _path = value; }
        }

        private List<LensFolder> _lensFolders = new List<LensFolder>();
        public List<LensFolder> LensFolders
        {
            get { return _lensFolders; }
            private set { _lensFolders = value; }
        }

        public int LensCount => LensFolders.Count;

        public CameraFolder(string path)
        {
            // The constructor scans the disk once; folders added later are not seen until a new
            // CameraFolder is built. A missing path makes GetDirectories throw.
            Path = new DirectoryInfo(path);

            //Rechercher les dossiers d'objectifs
            var lensfolders = Path.GetDirectories("*", SearchOption.TopDirectoryOnly);
            // Only direct subfolders count as lenses, one LensFolder each; loose files in the
            // camera folder are ignored.
            foreach (var lensfolder in lensfolders)
            {
                // Each lens keeps a back-reference to this camera so it can report the camera name
                // without searching again.
                LensFolders.Add(new LensFolder(lensfolder.FullName, this));
            }
        }

        public override string ToString()
        {
            return CameraName;
        }
    }


    /// <summary>
    /// Informations au sujet d'un objectif.
    /// </summary>
    public class LensFolder
    {
        /// <summary>
        /// Nom de l'objectif (qui est le nom de son dossier)
        /// </summary>
        public string LensName { get { return Path != null ? Path.Name : ""; } }

        private DirectoryInfo _path;
        public DirectoryInfo Path
        {
            get { return _path; }
            private set { _path = value; }
        }

        /// <summary>
        /// An empty name is returned when no camera was given, so ToString and GetLabsoftCamera
        /// still get a string.
        /// </summary>
        public string CameraName { get { return Camera?.CameraName ?? ""; } }

        private CameraFolder _camera;
        public CameraFolder Camera
        {
            get { return _camera; }
            private set { _camera = value; }
        }


        /// <summary>
        /// Retourne une caméra crée à partir du dossier correspondant.
        /// </summary>
        public LabSoftCamera GetLabsoftCamera()
        {
            // The camera is found by camera name, lens name and folder path together, so renaming
            // either folder changes what is opened.
            return LabSoftServer.GetCamera(CameraName, LensName, Path.FullName);
        }

        public LensFolder(string path, CameraFolder camfolder)
        {
            Path = new DirectoryInfo(path);
            Camera = camfolder;
        }

        public override string ToString()
        {
            return $"{CameraName} | {LensName}";
        }
    }


    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class CaptureParameterAttribute : System.Attribute
    {
        public string ParameterName { get; set; }

        /// <summary>
        /// Indique qu'il s'agit d'un paramètre de capture
        /// </summary>
        public CaptureParameterAttribute() : base()
        {
        }

        /// <summary>
        /// Without a name, ParameterName stays null and callers must choose their own default.
        /// </summary>
        public CaptureParameterAttribute(string paramname) : this()
        {
            ParameterName = paramname;
        }

    }

}
