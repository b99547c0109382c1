/*
 * Holds a read-only snapshot of one connected client: its index, type, state, description, error
 * code, ITI flag and an optional channel number. All of these are fixed at construction and
 * exposed through getters, and two derived flags reduce the state and error enums to booleans for
 * callers.
 */
namespace EvvaVo
{
    public class ConnectedClientInfo
    {
        protected uint _client_index;       // идентификатор клиента
        protected NcClientTypes _client_type;
        protected NcClientStates _client_state;
        protected string _descr;    // дополнительное описание клиента для пользователя
        protected bool _it_i;   //признак ITI
        protected NcClientErrors _cln_error; // признак возможности сделать запрос setClientState()
        protected uint _channel_number; // номер канала (используетсся лишь в диагностических целях)

        /// <summary>
        /// Chains to the six-argument constructor first, then sets the channel number. When an
        /// object is built with the shorter constructor, the channel number stays at its default of
        /// 0.
        /// </summary>
        public ConnectedClientInfo(uint client_index, NcClientTypes client_type, NcClientStates client_state, string descr,
                                    NcClientErrors cln_error, bool it_i, uint channel_number)
            :this(client_index, client_type, client_state, descr, cln_error, it_i)
        {
            _channel_number = channel_number;
        }
        public ConnectedClientInfo(uint client_index,NcClientTypes client_type, NcClientStates client_state, string descr,
                                    NcClientErrors cln_error, bool it_i)
        {
            _client_index = client_index;
            _client_type = client_type;
            _client_state = client_state;
            _descr = descr;
            _it_i = it_i;
            _cln_error = cln_error;
        }

        //-----------------------------
        public uint Index
        {
            get { return _client_index; }
        }
        /// <summary>
        /// Returns 0 for objects built with the six-argument constructor, because only the
        /// seven-argument form assigns this field.
        /// </summary>
        public uint ChannelNumber
        {
            get { return _channel_number; }
        }
        //-----------------------------
        public NcClientTypes Type
        {
            get { return _client_type; }
        }
        //-----------------------------
        public NcClientStates State
        {
            get { return _client_state; }
        }
        //-----------------------------
        public string Description
        {
            get{ return _descr; }
        }
        //-----------------------------
        public bool IsActive
        {
            get
            {
                // True only for NcClientStates.Active; every other state, including any unnamed
                // enum value, gives false.
                if (_client_state == NcClientStates.Active)
                    return (true);
                else
                    return (false);
            }
        }
        //-----------------------------
        public bool CanBeActivated
        {
            get
            {
                // True only when the stored error code equals NcClientErrors.OK; any other code
                // makes the client count as not activatable.
                if (_cln_error == NcClientErrors.OK)
                    return (true);
                else
                    return (false);
            }
        }
        //-----------------------------
        public bool ItI
        {
            get { return _it_i; }
        }
        //-----------------------------
        public  NcClientErrors ActError
        {
            get { return _cln_error; }
        }
    }
}
