/*
 * Data carriers for saving muster entries: a MusterSaveDetails wraps a list of MusterData rows,
 * each keyed by employee code and date, with byte flags and an import switch that cover the whole
 * batch.
 */
using System.Collections.Generic;

public class MusterData
{
    public int emp_code { get; set; }
    public System.DateTime Dt { get; set; }
    public string DAType1 { get; set; }
    public string DAType2 { get; set; }
    public string UDAType1 { get; set; }
    public string UDAType2 { get; set; }
    public decimal Portion { get; set; }
    public decimal OtHrs { get; set; }
    public decimal nOtHrs { get; set; }
    public int srno { get; set; }
}

public class MusterSaveDetails
{
    public List<MusterData> lstMusterData { get; set; }
    public byte HasAltAttenType { get; set; }
    public byte HasOtDetails { get; set; }
    public byte LockData { get; set; }
    /// <summary>
    /// This defaults to false, so a batch counts as not imported unless the caller sets it.
    /// </summary>
    public bool IsMusterImport { get; set; } = false;
}
