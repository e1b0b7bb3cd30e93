// Stand-in for the FontAwesome icon constants: the glyphs are missing art, so the values are
// short placeholders. Only the constants the code uses.
namespace FontAwesome {

	public static class FA {
		public const string CHEVRON_DOWN = "[v]";
		public const string THUMBS_DOWN = "[thumbs-down]";
		public const string STICKY_NOTE = "[note]";
		public const string EYE_SLASH = "[eye-slash]";
		public const string EYE = "[eye]";
		public const string REFRESH = "[refresh]";
	}
}
