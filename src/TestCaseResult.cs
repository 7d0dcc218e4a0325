/*
 * Replay outcome; failed_sequence -1 means no tap record failed.
 */
using UnityEngine;

public class TestCaseResult
{
    public string output;
    public TestResultStatus status;
    public int failed_sequence = -1;
}
