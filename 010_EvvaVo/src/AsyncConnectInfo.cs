/*
 * Tracks traffic counters for one connection: received, handled and deleted byte totals plus a
 * received-packet count, exposed in kilobytes. Each On* call adds to one counter and then
 * recomputes the unhandled-byte difference and its peak through CalcDiff. Reset zeroes every
 * counter.
 */
namespace EvvaVo
{
  public class AsyncConnectInfo
  {
    protected ulong _rec_packets_count;
    protected long _rec_bytes_count;
    protected long _handled_bytes_count;
    protected long _diff_bytes_count;
    protected long _max_diff_bytes_count;
    protected long _del_bytes_count;

    public AsyncConnectInfo()
    {
      Reset();
    }

    public void Reset()
    {
      _rec_packets_count = 0;
      _rec_bytes_count = 0;
      _handled_bytes_count = 0;
      _diff_bytes_count = 0;
      _max_diff_bytes_count = 0;
      _del_bytes_count = 0;
    }

    public void OnReceiveData(uint size)
    {
      ++_rec_packets_count;
      _rec_bytes_count += size;
      CalcDiff();
    }

    public void OnHandleData(uint size)
    {
      _handled_bytes_count += size;
      CalcDiff();
    }

    public void OnDeleteData(uint size)
    {
      _del_bytes_count += size;
      CalcDiff();
    }

    /// <summary>
    /// Unhandled bytes are received minus handled and deleted; for example, 3000 received, 1000
    /// handled and 500 deleted give 1500. When handled exceeds received, the previous difference is
    /// kept unchanged.
    /// </summary>
    protected void CalcDiff()
    {
      if (_rec_bytes_count < _handled_bytes_count)
        return;

      _diff_bytes_count = _rec_bytes_count - (_handled_bytes_count + _del_bytes_count);

      // The peak only grows until Reset, so it holds the largest backlog seen.
      if (_max_diff_bytes_count < _diff_bytes_count)
        _max_diff_bytes_count = _diff_bytes_count;
    }

    /// <summary>
    /// Divides by 1024, so 1536 bytes reads as 1.5.
    /// </summary>
    protected double GetDataKB(long size)
    {
      return size / 1024.0;
    }

    public double ReceivedDataKB
    {
      get { return GetDataKB(_rec_bytes_count); }
    }

    public double HandledDataKB
    {
      get { return GetDataKB(_handled_bytes_count); }
    }

    public double UnhandledDataKB
    {
      get { return GetDataKB(_diff_bytes_count); }
    }

    public double MaxUnhandledDataKB
    {
      get { return GetDataKB(_max_diff_bytes_count); }
    }

    public double DeletedDataKB
    {
      get { return GetDataKB(_del_bytes_count); }
    }

    public ulong PacketsCount
    {
      get { return _rec_packets_count; }
    }
  }
}
