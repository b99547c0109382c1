namespace EvvaVo
{
    //============================================================================================
    public class AbstractProgramFilesList : AbstractTypedList<AbstractProgramFile>
    {
        //------------------------------------------------------------------------------------
        public AbstractProgramFilesList()
        {
        }
    }

}
