/*
 * Stores a user's registration (name, first name, email, key) as a binary-serialized file in a
 * fixed subfolder of the common application data folder, one file per program path and machine.
 * The file name is an MD5 hex digest of OS version, machine name, a fixed string, processor count
 * and the lowercased program path, so a copied file is not found on another machine or path.
 * Instance loads the file for the current program on first use and caches it. CreateNewInstance
 * replaces the cache and writes the file, and ResetInstance clears the cache so the next access
 * reloads.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;

namespace VelneTix.Lizenz
{
    [Serializable()]
    public class FileReg
    {
        /// <summary>
        /// When set before the first load or save, this replaces the program path hashed into the
        /// file name; otherwise CurrentAppPath uses the app base directory plus the domain's
        /// friendly name.
        /// </summary>
        public static string PathOfCallingApplication;

        public string UserName { get; private set; }
        public string UserVorName { get; private set; }
        public string Email { get; private set; }
        public string LicenceKey { get; private set; }

        private FileReg(string userName, string userVorName, string mail, string key)
        {
            UserName = userName;
            UserVorName = userVorName;
            Email = mail;
            LicenceKey = key;
        }

        private static FileReg instance;
        public static FileReg Instance
        {
            get
            {
                // A null result from a missing or unreadable file is not cached, so each access
                // retries the load.
                if (instance == null)
                {
                    instance = LoadIstance();
                }
                return instance;
            }
        }

        public static void ResetInstance()
        {
            if (instance != null)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Shared by load and save; the binder makes Deserialize throw for any type but FileReg,
        /// which LoadIstance turns into null.
        /// </summary>
        static readonly BinaryFormatter binFormatter = new BinaryFormatter { Binder = new FileRegBinder() };

        private sealed class FileRegBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(FileReg).FullName)
                    return typeof(FileReg);
                throw new SerializationException("Unexpected type in registration file: " + typeName);
            }
        }

        private static string CurrentAppPath => (PathOfCallingApplication != null) ? PathOfCallingApplication : Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, AppDomain.CurrentDomain.FriendlyName);

        private static FileReg LoadIstance()
        {
            try{
                string decideFile = Path.Combine(GetDirPathToSaveRegFile(), GetRegFileNameOnThisMachine(CurrentAppPath));
                // No file means no registration; null is returned without reading anything.
                if (File.Exists(decideFile) == false)
                    return null;
                using (FileStream fs = new FileStream(decideFile, FileMode.Open, FileAccess.Read))
                {
                    instance = (FileReg)binFormatter.Deserialize(fs);
                }
                return instance;
            }
            catch(Exception ex)
            {
                // Every failure, including a rejected type, ends as null.
                Console.WriteLine("Fehler:" + ex);
                return null;
            }
        }

        public static FileReg CreateNewInstance(string userName, string userVorName, string mail, string key, out bool created)
        {
            // The cache is replaced before saving, so Instance returns the new data even when
            // created is false.
            instance = new FileReg(userName, userVorName, mail, key);
            created = instance.Save();
            return instance;
        }

        private bool Save()
        {
            string fileNameAsHash = GetRegFileNameOnThisMachine(CurrentAppPath);
            return Save(fileNameAsHash);
        }

        private bool Save(string regFileNameAsHash)
        {
            try
            {
                string path = GetDirPathToSaveRegFile();
                if (Directory.Exists(path) == false)
                {
                    Directory.CreateDirectory(path);
                }
                string decideFile = Path.Combine(path, regFileNameAsHash);
                // Clearing attributes lets Delete succeed on a read-only file, and deleting means
                // no old bytes trail the new data after OpenOrCreate.
                if (File.Exists(decideFile))
                {
                    File.SetAttributes(decideFile, FileAttributes.Normal);
                    File.Delete(decideFile);
                }
                using (FileStream fs = new FileStream(decideFile, FileMode.OpenOrCreate))
                {
                    binFormatter.Serialize(fs, this);
                }
            }
            catch(Exception)
            {
                // Any error while creating the folder or writing gives false; a partly written
                // file may remain.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes this registration under the name derived for progPath, so that program on the
        /// same machine finds it.
        /// </summary>
        public bool CloneFile(string progPath)
        {
            if(string.IsNullOrEmpty(progPath))
                 throw new InvalidOperationException();
            string fileNameAsHash = GetRegFileNameOnThisMachine(progPath);
            return Save(fileNameAsHash);
        }

        private static string GetRegFileNameOnThisMachine(string appPath)
        {
            // A change to any part, such as the OS version after an update or the program's path,
            // gives a new name and the old file is no longer found.
            string toHash = Environment.OSVersion + Environment.MachineName + "<REG_FILE_SALT>" + Environment.ProcessorCount + appPath.ToLower();
            MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
            byte[] data = x.ComputeHash(Encoding.Default.GetBytes(toHash));
            var sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
                sb.Append(data[i].ToString("x2"));
            return "{" + sb.ToString().ToUpper() + "}";
        }

        private static string GetDirPathToSaveRegFile() => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "CallaRo");

        /// <summary>
        /// Only checks that the file exists under the name for progPath; its contents are not read.
        /// </summary>
        public static bool CheckRegFileIfExists(string progPath)
        {
            if (string.IsNullOrEmpty(progPath))
                throw new InvalidOperationException();
            return File.Exists(Path.Combine(GetDirPathToSaveRegFile(), GetRegFileNameOnThisMachine(progPath)));
        }
    }
}
