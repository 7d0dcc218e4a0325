public enum TestResultStatus
{
	SUCCESS = 1,
	FAILED  = 2,
}
