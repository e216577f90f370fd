/*
 * Declares an internal class with a static flag and an Initialize method whose body is empty.
 */
#nullable disable
internal class Module1
{
  private static bool initialized;

  /// <summary>
  /// Calling this has no effect and leaves the initialized flag at its default false.
  /// </summary>
  internal static void Initialize()
  {
  }
}
