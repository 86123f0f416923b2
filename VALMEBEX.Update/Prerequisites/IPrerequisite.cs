/*
 * A prerequisite exposes an int sort key and a filter tag, and it can be checked in two ways: as a
 * plain boolean, or as a result that carries a message.
 */
namespace VALMEBEX.Update.Prerequisites
{
  public enum FilterTag
  {
    Other,
    ExcludeFromUi
  }

  public interface IPrerequisite
  {
    int Order { get; }
    FilterTag Tag { get; }

    bool Check(bool ignoreWarnings = false);
    PrerequisiteResult CheckIfFailsWithMessage();
  }
}
