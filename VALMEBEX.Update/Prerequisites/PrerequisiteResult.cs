/*
 * A newly constructed result is Ok with the message "Ok", so checks return new
 * PrerequisiteResult() to pass.
 */
namespace VALMEBEX.Update.Prerequisites
{
    public class PrerequisiteResult
    {
        public PrerequisiteResult()
        {
            Result = CheckResult.Ok;
            Message = "Ok";
        }

        public CheckResult Result { get; set; }
        public string Message { get; set; }
    }
}
