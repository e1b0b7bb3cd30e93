/*
 * Opens the app's SQLite database file and shares one connection through a static instance. On
 * start it checks storage permissions (skipped on desktop) and, if they are missing, shows a modal
 * and requests them, retrying until they are granted. Once permitted, it looks for an existing
 * database file, then tries copying one from other app identifiers' data folders, connects, and
 * runs an install update if nothing was found. The connection is closed when the object is
 * destroyed or disposed.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.Events;

namespace AppSQL {
	public class Database : MonoBehaviour, IDisposable {

		private static readonly string databaseFileName = "data";

		private enum FilePermission { READ, WRITE }

		/// <summary>
		/// Set by the first instance to reach Start; later instances leave it unchanged but still
		/// run the permission check.
		/// </summary>
		private static Database instance;

		private bool permissionsGranted;

		private SqliteConnection connection;

		void Start() {
			if (instance == null) {
				instance = this;
			}
			CheckPermissions();
		}

		/// <summary>
		/// When permissions are denied, the OK button requests them, and the completion callback
		/// re-runs this method after 0.5 s. The check therefore repeats until permission is
		/// granted, and only then does StartDatabase run.
		/// </summary>
		private void CheckPermissions() {
			permissionsGranted = SystemInfo.deviceType == DeviceType.Desktop || (HasPermission(FilePermission.READ) && HasPermission(FilePermission.WRITE));
			Debug.Log("Permissions: " + (permissionsGranted ? "granted" : "denied"));
				if (!permissionsGranted) {
				var modal = Engine.GetInstance().GetModalHolder().AddView<ModalView>();
				modal.AddView<IconTextView>().SetIcon(AppIcon.DATABASE).SetText("Permissions");
				modal.AddView<DynamicTextView>().SetText("This App needs to store an internal database on your SD card. To do that, it needs the permission to access your storage. Otherwise the app can not initialize. We will now request that permission...");
				modal.AddView<ButtonView>().SetText("OK").OnClick(() => {
					modal.Close();
					PermissionsManager.OnPermissionRequestCompleted(delegate(AN_GrantPermissionsResult result) {
						Debug.Log(result);
						Invoke("CheckPermissions", 0.5f);
					});
					PermissionsManager.Instance.RequestPermissions(new AN_ManifestPermission[] { AN_ManifestPermission.READ_EXTERNAL_STORAGE, AN_ManifestPermission.WRITE_EXTERNAL_STORAGE });
				});
			} else {
				StartDatabase();
			}
		}

		/// <summary>
		/// The copy attempts run before Connect so that the file opened is the copied one. If no
		/// copy succeeds, opening creates an empty file, which the install update then fills. Each
		/// attempt runs only while no file has been found yet.
		/// </summary>
		private void StartDatabase() {
			bool databaseExists = DatabaseExists(databaseFileName);
			// Search for product database v3
			if (!databaseExists && Configuration.GetInstance().proVersion) {
				databaseExists = TryCopyDatabase("net.slaplab.free");
			}
			// Search for pervious database v3
			if (!databaseExists) {
				databaseExists = TryCopyDatabase("com.torlevik.slaplab");
			}
			// Search for pervious database v2
			if (!databaseExists) {
				databaseExists = TryCopyDatabase("com.torlevik.slaplabfree");
			}
			// Connect
			Connect(databaseFileName);
			// Force install (because no previous database was found)
			if (!databaseExists) {
				InitializeDatabase(DatabaseUpdate.UpdateType.Install);
			}
			Engine.GetInstance().OnDatabaseOnline(true);
		}

		void OnDestroy() {
			Disconnect();
		}

		public static Database GetInstance() {
			return instance;
		}

		public bool DatabaseExists(string dbname) {
			return File.Exists(Application.persistentDataPath + "/db/" + dbname + ".s3db");
		}

		/// <summary>
		/// Only ensures the db folder exists. Analytics are sent only when the folder had to be
		/// created.
		/// </summary>
		public void CreateDatabase(string dbname) {
			if (!Directory.Exists(Application.persistentDataPath + "/db")) {
				Directory.CreateDirectory(Application.persistentDataPath + "/db");
				Engine.GetInstance().SendAnalytics("CreateDatabase", string.Empty);
			}
		}

		public void InitializeDatabase(DatabaseUpdate.UpdateType type = DatabaseUpdate.UpdateType.Install) {
			new DatabaseUpdate(0, type);
		}

		public void Connect(string dbname) {
			connection = new SqliteConnection("URI=file:" + Application.persistentDataPath + "/db/" + dbname + ".s3db");
			connection.Open();
			// Permit forign keys
			new Query("PRAGMA foreign_keys = ON;").Execute();
		}

		public SqliteConnection GetConnection() {
			if (connection.State != System.Data.ConnectionState.Open) {
				Connect(databaseFileName);
			}
			return connection;
		}

		public void Disconnect() {
			if (connection == null) {
				return;
			}
			connection.Close();
			connection.Dispose();
			GC.Collect();
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected void Dispose(bool all) {
			Disconnect();
		}

		/// <summary>
		/// Builds this app's database path and swaps its own bundle identifier for another one.
		/// This gives the same file location under that app's data folder, assuming the identifier
		/// appears in the path. File.Copy does not overwrite here, but the method is called only
		/// when no local file exists.
		/// </summary>
		private bool TryCopyDatabase(string bundleIdentifier) {
			CreateDatabase(databaseFileName);
			string src = Application.persistentDataPath + "/db/" + databaseFileName + ".s3db";
			src = src.Replace(Application.bundleIdentifier, bundleIdentifier);
			if (File.Exists(src)) {
				File.Copy(src, Application.persistentDataPath + "/db/" + databaseFileName + ".s3db");
				Engine.GetInstance().SendAnalytics("CopyDatabase", "[" + bundleIdentifier + "=>" + Application.bundleIdentifier + "]");
				return true;
			}
			return false;
		}

		private bool HasPermission(FilePermission permission) {
			var nativePermissions = new Dictionary<FilePermission, AN_ManifestPermission>() {
				{ FilePermission.READ, AN_ManifestPermission.READ_EXTERNAL_STORAGE },
				{ FilePermission.WRITE, AN_ManifestPermission.WRITE_EXTERNAL_STORAGE }
			};
			return PermissionsManager.IsPermissionGranted(nativePermissions[permission]);
		}

	}
}
