/*
 * Declares the Unison logger contract: an ILogger that also carries a category name and kind, can
 * take filter settings, report them back and create sub-category loggers, plus the category enum
 * whose Display names give readable labels.
 */
using Microsoft.Extensions.Logging;

using System.ComponentModel.DataAnnotations;

namespace Solrovia.Unison.Common.Logging;

public interface IUnisonLogger : ILogger
{
   string CategoryName { get; }

   UnisonLogCategory CategoryType { get; }

   IUnisonLogger Configure(Action<UnisonLogFilterSettings>? configureOptions);

   public bool TryGetConfiguration(out UnisonLogFilterSettings? configureOptions);

   IUnisonLogger CreateSubCategory(string subCategoryName);
}

public enum UnisonLogCategory
{
   [Display(Name = "Null")]
   Null,
   [Display(Name = "System")]
   System,    
   [Display(Name = "Access Control")]
   AccessControl,
   [Display(Name = "Launch Wrapper")]
   LaunchWrapper
}
