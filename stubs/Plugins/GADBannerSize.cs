// Stand-in for the Android native plug-in's banner sizes (only the one the code uses).
public enum GADBannerSize { SMART_BANNER }
