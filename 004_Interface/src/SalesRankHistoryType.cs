/*
 * Pairs an unsigned 64-bit Value with a Date; the default is 0 at DateTime.MinValue.
 */
using System;

namespace Interface
{
  public struct SalesRankHistoryType
  {
    public UInt64 Value;
    public DateTime Date;
  }
}
