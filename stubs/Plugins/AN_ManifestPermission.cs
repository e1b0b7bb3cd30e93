// Stand-in for the Android native plug-in's manifest permissions (only the ones the code uses).
public enum AN_ManifestPermission { READ_EXTERNAL_STORAGE, WRITE_EXTERNAL_STORAGE }
