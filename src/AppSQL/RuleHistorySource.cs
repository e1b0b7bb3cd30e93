namespace AppSQL
{
    /// <summary>
    /// Which table a RegulationHistories collection reads.
    /// </summary>
    public enum RuleHistorySource
    {
        None,
        RegulationHistory,
    }
}
