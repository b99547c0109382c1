namespace EvvaVo
{
  /// <summary>
  /// Settings for one manual-jog move; the fields are only stored here, with no range checks.
  /// </summary>
  public class JogMotionData
  {
    //логический номер канала УЧПУ
    protected int _chan_num = 0;
    //0 - ось Х, 1 - ось Y, 2 - ось Z
    protected int _ax_index = 0;
    //вид перемещения
    protected JogMotionKind _kind = JogMotionKind.Stop;
    //интервал реагирования на воздействие в мк.сек.
    protected uint _rel_time_mks = 0;
    //значение задания
    protected int _value = 0;

    public JogMotionData()
    {
      // Defaults describe a stopped move on channel 0, axis 0, with no time interval and no set
      // value.
      _chan_num = 0;
      _ax_index = 0;
      _kind = JogMotionKind.Stop;
      _rel_time_mks = 0;
      _value = 0;
    }

    //логический номер канала УЧПУ
    public int ChanNumber 
    {
      get { return _chan_num; }
      set { _chan_num = value; }
    }
    //0 - ось Х, 1 - ось Y, 2 - ось Z
    public int AxIndex
    {
      get { return _ax_index; }
      set { _ax_index = value; }
    }
    //вид перемещения
    public JogMotionKind Kind
    {
      get { return _kind; }
      set { _kind = value; }
    }
    //интервал реагирования на воздействие в мк.сек.
    public uint RelTimeMks
    {
      get { return _rel_time_mks; }
      set { _rel_time_mks = value; }
    }
    //значение задания
    public int Value
    {
      get { return _value; }
      set { _value = value; }
    }
  }
}
