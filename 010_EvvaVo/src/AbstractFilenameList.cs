namespace EvvaVo
{
    //============================================================================================
    public class AbstractFilenameList :AbstractTypedList<string>
    {
        //------------------------------------------------------------------------------------
        public AbstractFilenameList()
        {
        }
    }
}
