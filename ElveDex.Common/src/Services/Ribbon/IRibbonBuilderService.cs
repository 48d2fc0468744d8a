/*
 * Exposes the collected registration builders for contextual groups, tabs and backstage items as
 * three separate sequences.
 */
using System.Collections.Generic;
using Fluent;
namespace ElveDex.Common.Services.Ribbon
{
  public interface IRibbonBuilderService
  {
    IEnumerable<IContextualGroupRegistrationBuilder> GetContextualGroupBuilders();
    IEnumerable<ITabRegistrationBuilder> GetTabBuilders();
    IEnumerable<IBackstageRegistrationBuilder> GetBackstageBuilders();
  }
}
