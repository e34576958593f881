namespace Bralario.Infrastructure
{
  using System;
  using System.Linq;

  /// <summary>
  /// This class determines if the process is run as part of unit (or in general automatic) tests.
  /// </summary>
  public static class UnitTestDetector
  {
    static UnitTestDetector()
    {
      // check if this process is run as part of automatic unit tests
      string testAssemblyName = "Microsoft.VisualStudio.TestPlatform.TestFramework";
      // Matches on the start of the assembly's full name, so any version or key of the test
      // framework counts; only assemblies already loaded when this first runs are seen.
      IsInUnitTest = AppDomain.CurrentDomain.GetAssemblies().Any(a => a.FullName.StartsWith(testAssemblyName));

      // Only the default is set here; SkipDocumentGeneration stays settable, so later code can
      // override it either way.
      if (IsInUnitTest)
      {
        // we should always skip when in a unit test
        SkipDocumentGeneration = true;
      }
      else
      {
        // force the documentation generation to not skip
        SkipDocumentGeneration = false;
      }
    }

    /// <summary>
    ///   Gets a value noting if this process is run as part of unit (or in general automatic) tests.
    /// </summary>
    public static bool IsInUnitTest { get; private set; }

    /// <summary>
    /// Starts out equal to IsInUnitTest but can be changed at any time afterwards.
    /// </summary>
    public static bool SkipDocumentGeneration { get; set; }

    /// <summary>
    /// A basic sesseion string identifier used to identified valid API calls
    /// </summary>
    public static string Session { get; set; }

    /// <summary>
    /// This is just a generic setting to determine which set of features to send back depending on if this is a autotest or not.
    /// </summary>
    public static WellKnownConstants.OutlookMailAutotestTypes OutlookMailTestType { get; set; }
  }
}
