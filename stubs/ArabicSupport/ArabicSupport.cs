// Stand-in for the ArabicSupport plug-in (not available here): src only imports the namespace
// (GlobalSettings) and calls nothing in it, so only the namespace exists.
namespace ArabicSupport
{
	static class ArabicSupportNamespace { }
}
