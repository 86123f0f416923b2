/*
 * Holds one property's name and its validation failure message.
 */
namespace VALMEBEX.Update.Common.UI.Framework
{
  public class ValidationError
  {
    public string PropertyName { get; set; }

    public string Message { get; set; }
  }
}
