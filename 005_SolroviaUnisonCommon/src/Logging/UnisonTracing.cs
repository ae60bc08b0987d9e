/*
 * Defines a static ActivitySource, and each construction starts one activity and disposes it at
 * once.
 */
using System.Diagnostics;

namespace Solrovia.Unison.Common.Logging;

public class UnisonTracing
{
   public static ActivitySource TestSource = new ActivitySource("unison.tracing.test");
   public UnisonTracing()
   {
      using Activity? activity = TestSource.StartActivity("unison.tracing.my_internal_activity_1");
   }

}
