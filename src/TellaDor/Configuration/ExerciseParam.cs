/*
 * Two empty serializable classes; their instances carry no data.
 */
using System;

namespace TellaDor.Configuration
{
    [Serializable]
    public class ExerciseParam
    {
    }

    [Serializable]
    public class ExerciseParamValue
    {
    }
}
