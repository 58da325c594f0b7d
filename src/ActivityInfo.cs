/*
 * Holds an integer id with start and end text, both initially empty.
 */
using UnityEngine;

public class ActivityInfo{ 

    public int activityId;

    public string startTime = string.Empty;
    public string endTime = string.Empty;
}
