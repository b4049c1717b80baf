/*
 * Plain value records: a row's name, unit, min/max range and two integer slots, its status value,
 * and a modify-event handler delegate.
 */
using System;

public struct ManagedRowData
{
    public string name;
    public string unit;
    public double min;
    public double max;
    public int pos;
    public int xy;
}

public struct ManagedRowStatus
{
    public double mPos;
}

public delegate void OnModifyEventHandler(object sender, EventArgs e);
