// Stand-in for the UBExtensions helper namespace: the game imports it without using anything from it.
namespace UBExtensions
{
	static class Namespace { }
}
