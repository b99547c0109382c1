/**********************************************************************/
/********** ОБЩИЙ ОБЕЗЛИЧЕННЫЙ ПРОТОКОЛ ДЛЯ ВСЕХ ВИДОВ ОБОРУДОВАНИЯ **********/
/**********************************************************************/
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;

using EvvaVo;

namespace DravoTra
{
    // класс для управления конфигурированием оборудования
    public class PlcConfigHandler
    {
        private INcFunctions clientNc = null;
        public INcFunctions ClientNc
        {
            get{ return clientNc; }
            set{ clientNc = value; }
        }
        
        protected bool isConnected = true;
        public PlcConfigHandler()
        {
        }

        // запрос простого запроса
        protected ErrorCodes SendSimplePlcRequest(PlcNcCfgCodes code, out byte[] recData, out uint recCount)
        {
            recData = null;
            recCount = 0;
            byte[] bytesForSend = null;
            try
            {
                bytesForSend = new byte[8];
            }
            catch (Exception exc)
            { 
                Logger.LogException(exc);
                return ErrorCodes.NullPointer;
            }
            int startIndex = 0;
            
            // BitConverter writes each word in the machine's byte order. Every request in this
            // class begins with these same two words, the HAL-specific code and then the PLC
            // command code.
            Array.Copy(BitConverter.GetBytes((uint)NcTxcCodes.NC_XCODE_HAL_SPECIFIC_CMD), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes((uint)code), 0, bytesForSend, startIndex, 4);
            
            if(clientNc.HandleXdata((uint)bytesForSend.Length, bytesForSend, out recData, out recCount) != ErrorCodes.NoError)
            	return ErrorCodes.NullPointer;
           	
           return ErrorCodes.NoError;
        }
        
        // Очистить конфигурацию команд ПЛК
        public ErrorCodes ClearPlcConfig()
        {
            byte[] outData = null;
            uint count = 0;
            
            ErrorCodes errCode = SendSimplePlcRequest(PlcNcCfgCodes.PLC_CFG_COMMAND_CLEAR_CONFIG, out outData, out count);
            if(errCode != ErrorCodes.NoError)
            {	
            	return errCode;
            }
            return ErrorCodes.NoError;
        }
        
        // Загрузка заголовка конфигурации команд ПЛК из ядра
        public MCommandsConfig LoadConfigInfoFromKernel(out uint deviceCount)
        {
            byte[] recData = null;
            deviceCount = 0;
            
            // This is the only method that checks clientNc for null. The other request methods
            // call it directly, so ClientNc must be assigned before any of them is used.
            if(!isConnected || clientNc == null)
                return null;
            
            uint recCount = 0;
            if(SendSimplePlcRequest(PlcNcCfgCodes.PLC_CFG_COMMAND_GET_CONFIG_INFO, out recData, out recCount) != ErrorCodes.NoError)
            {	
            	return null;
            }
            
            if(recData == null || recData.Length < 32)
            {
            	return null;
            }
            uint aDataSize = 0;
            uint descrSize = 0;
      		MCommandsConfig mCfg = null;
            try
            {
            	mCfg = new MCommandsConfig();
            }
            catch (Exception exc)
            { 
                Logger.LogException(exc);
                return null;
            }
            
            int startIndex = 0;
            // The reply's first word must equal the Version of a freshly created MCommandsConfig.
            // If it does not, the rest is not parsed, so replies in a different format are
            // rejected.
            uint version = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            if(version != mCfg.Version)
            	return null;
            uint cfgSize = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            // This word sits where SendConfigHeaderToKernel writes GetChildCount(), so it is the
            // number of child records in the kernel's configuration.
            deviceCount = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            mCfg.Reserve1 = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            mCfg.Reserve2 = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
    		mCfg.Reserve3 = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
    		mCfg.Reserve4 = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            // After nine 4-byte words (36 bytes), the header gives the sizes of the add-data block
            // and the description that follow it.
            aDataSize = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            mCfg.AddDataSize = aDataSize;
            descrSize = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            
            // int plus uint is evaluated as long, so large sizes cannot wrap around here. Example:
            // with aDataSize 8 and descrSize 20, the reply must be at least 36 + 8 + 20 = 64 bytes
            // long.
            if(recData.Length < startIndex + aDataSize + descrSize)
            {
            	return null;
            }
            if(aDataSize > 0)
            {
            	Array.Copy(recData, startIndex, mCfg.AddData, 0, aDataSize);
            	startIndex += (int)aDataSize;
            }
            // SetDescription is called even when descrSize is 0. The description bytes start right
            // after the add data.
            mCfg.SetDescription(recData, startIndex, descrSize);
            return mCfg;
        }
        
        // Передача заголовка конфигурации команд ПЛК в ядро
        public ErrorCodes SendConfigHeaderToKernel(MCommandsConfig сonfig)
        {
            if(!isConnected || сonfig == null)
                return ErrorCodes.NullPointer;
            
            byte[] outData = null;
            uint count = 0;
            byte[] bytesForSend = null;
            // There are 11 fixed words (44 bytes) in all. Example: AddDataSize 8 and
            // DescriptionSize 10 give 44 + 8 + 20 = 72 bytes. The array starts zero-filled, so any
            // byte not copied into is sent as 0.
            int reqSize = 4*11 + 
            	(int)сonfig.AddDataSize + (int)сonfig.DescriptionSize*2;		// 2 - размер символа юникода
            try
            {
            	bytesForSend = new byte[reqSize];
            }
            catch (Exception exc)
            { 
                Logger.LogException(exc);
                return ErrorCodes.NullPointer;
            }
            int startIndex = 0;
            
            Array.Copy(BitConverter.GetBytes((uint)NcTxcCodes.NC_XCODE_HAL_SPECIFIC_CMD), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes((uint)PlcNcCfgCodes.PLC_CFG_COMMAND_START_CONFIG), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(сonfig.Version), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(сonfig.ConfigSize), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(сonfig.GetChildCount()), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(сonfig.Reserve1), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(сonfig.Reserve2), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(сonfig.Reserve3), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(сonfig.Reserve4), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(сonfig.AddDataSize), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(сonfig.DescriptionSize), 0, bytesForSend, startIndex, 4); startIndex += 4;
            if(сonfig.AddDataSize > 0)
            {
            	Array.Copy(сonfig.AddData, 0, bytesForSend, startIndex, сonfig.AddDataSize);
            	startIndex += (int)сonfig.AddDataSize;
            }
            if(сonfig.DescriptionSize > 0)
            {
            	Array.Copy(сonfig.GetDescriptionData(), 0, bytesForSend, startIndex, сonfig.DescriptionSize);
            	startIndex += (int)сonfig.DescriptionSize;
            }
            if(clientNc.HandleXdata((uint)bytesForSend.Length, bytesForSend, out outData, out count) != ErrorCodes.NoError)
            	return ErrorCodes.NullPointer;
           	
           return ErrorCodes.NoError;
        }
        
        // Передача конфигурации команд ПЛК в ядро
        public ErrorCodes SendConfigToKernel(MCommandsConfig config)
        {
            // инициализируем конфиг в ядре
            ErrorCodes recCode = ErrorCodes.NoError;
        	recCode = SendConfigHeaderToKernel(config);
            if(recCode != ErrorCodes.NoError)
            {
            	ClearPlcConfig();
            	return recCode;
            }
            int chanCount = config.GetChildCount(); 
            // With no channels, only the header is sent, and that counts as success.
            if(chanCount <= 0)
                return ErrorCodes.NoError;
            for(int i = 0; i < chanCount; i++)
            {
            	// An exception thrown while reading a channel or command, or while sending one, is
            	// logged. The kernel configuration is then cleared and NullPointer is returned,
            	// the same as for an explicit null.
            	try
            	{
            		PlcChannel chan = config.GetChannelAt(i);
            		if(chan == null)
            		{
            			ClearPlcConfig();
            			// A null channel or command is an error: the configuration was cleared.
            			return ErrorCodes.NullPointer;
            		}
            		recCode = SendChannelToKernel(chan);
            		if(recCode != ErrorCodes.NoError)
            		{
            			ClearPlcConfig();
            			return recCode;
            		}
            		int mCount = chan.GetChildCount();
            		// Commands are sent right after their channel and before the next channel, so
            		// each command record follows the channel it belongs to.
            		for(int j = 0; j < mCount; j++)
            		{
            			PlcMCommand mCom = chan.GetMCommandAt(j);
            			if(mCom == null)
            			{
			            	ClearPlcConfig();
			            	return ErrorCodes.NullPointer;
            			}
		                recCode = SendMCommandToKernel(mCom);
			            if(recCode != ErrorCodes.NoError)
			            {
			            	ClearPlcConfig();
			            	return recCode;
			            }
            		}
            	}
	            catch (Exception exc)
	            { 
	                Logger.LogException(exc);
	                ClearPlcConfig();
	                return ErrorCodes.NullPointer;
	            }
            }
            return ErrorCodes.NoError;
        }
        
        // Передача конфигурации канала в ядро
        public virtual ErrorCodes SendChannelToKernel(PlcChannel channel)
        {
            if(channel == null)
            	return ErrorCodes.NullPointer;
            
            byte[] outData = null;
            uint count = 0;
            byte[] bytesForSend = null;
            // 20 + 128 + 24 = 172 fixed bytes. Example: AddDataSize 4 and DescriptionSize 6 give
            // 172 + 4 + 12 = 188 bytes.
            int reqSize = 4*5 + 128 + 4*6 + 
            	(int)channel.AddDataSize + (int)channel.DescriptionSize*2;		// 2 - размер символа юникода
            try
            {
            	bytesForSend = new byte[reqSize];
            }
            catch (Exception exc)
            { 
                Logger.LogException(exc);
                return ErrorCodes.NullPointer;
            }
            int startIndex = 0;
            
            Array.Copy(BitConverter.GetBytes((uint)NcTxcCodes.NC_XCODE_HAL_SPECIFIC_CMD), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes((uint)PlcNcCfgCodes.PLC_CFG_COMMAND_CONFIG_PART_CHANNEL), 0, bytesForSend, startIndex, 4); startIndex += 4;
           	Array.Copy(BitConverter.GetBytes(channel.ChanEnabled), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(channel.CommandsCount), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(channel.ChanNumber), 0, bytesForSend, startIndex, 4); startIndex += 4;
            // The name is encoded as UTF-16 little-endian, two bytes per code unit, so the
            // 128-byte field holds at most 64 code units. A null ChanUserName makes GetBytes
            // throw, and inside SendConfigToKernel that is caught as NullPointer.
            byte[] nameBytes = UnicodeEncoding.Unicode.GetBytes(channel.ChanUserName);
            if(nameBytes.Length > 0 && nameBytes.Length <= 128)
            {
            	Array.Copy(nameBytes, 0, bytesForSend, startIndex, nameBytes.Length); startIndex += nameBytes.Length;
            }
            else if(nameBytes.Length > 0)
            {
            	// Longer names are cut to exactly 128 bytes, so the fields after the name keep
            	// their fixed offsets.
            	Array.Copy(nameBytes, 0, bytesForSend, startIndex, 128); startIndex += 128;
            }
			// Shorter names are padded with zero bytes up to 128. Example: "M1" gives 4 bytes and
			// 124 bytes of padding. An empty name skips both copies above and gets all 128 zero
			// bytes. For names over 128 bytes this value is negative, so no padding is added.
			int addIndex = 128 - nameBytes.Length;
			if(addIndex > 0)
			{
				Array.Copy(new byte[addIndex], 0, bytesForSend, startIndex, addIndex); startIndex += addIndex;
			}
			Array.Copy(BitConverter.GetBytes(channel.Reserve1), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(channel.Reserve2), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(channel.Reserve3), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(channel.Reserve4), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(channel.AddDataSize), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(channel.DescriptionSize), 0, bytesForSend, startIndex, 4); startIndex += 4;
            if(channel.AddDataSize > 0)
            {
            	Array.Copy(channel.AddData, 0, bytesForSend, startIndex, channel.AddDataSize);
            	startIndex += (int)channel.AddDataSize;
            }
            if(channel.DescriptionSize > 0)
            {
            	Array.Copy(channel.GetDescriptionData(), 0, bytesForSend, startIndex, channel.DescriptionSize);
            	startIndex += (int)channel.DescriptionSize;
            }
            if(clientNc.HandleXdata((uint)bytesForSend.Length, bytesForSend, out outData, out count) != ErrorCodes.NoError)
            	return ErrorCodes.NullPointer;
           	
            return ErrorCodes.NoError;
        }
        
        // Передача конфигурации М-команды в ядро
        public virtual ErrorCodes SendMCommandToKernel(PlcMCommand mCommand)
        {
            if(mCommand == null)
            	return ErrorCodes.NullPointer;
            
            byte[] outData = null;
            uint count = 0;
            byte[] bytesForSend = null;
            // The fixed part's length comes from NcPlcMCommandHeader.getDataLenght(), plus 8 bytes
            // for the two command words in front of it.
            int reqSize = 8 + NcPlcMCommandHeader.getDataLenght() + 
            	(int)mCommand.AddDataSize + (int)mCommand.DescriptionSize*2;		// 2 - размер символа юникода
            try
            {
            	bytesForSend = new byte[reqSize];
            }
            catch (Exception exc)
            { 
                Logger.LogException(exc);
                return ErrorCodes.NullPointer;
            }
            int startIndex = 0;
            
            Array.Copy(BitConverter.GetBytes((uint)NcTxcCodes.NC_XCODE_HAL_SPECIFIC_CMD), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes((uint)PlcNcCfgCodes.PLC_CFG_COMMAND_CONFIG_PART_M_COMMAND), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(mCommand.GetConfigSize()), 0, bytesForSend, startIndex, 4); startIndex += 4;
            // The name uses the same UTF-16 rules as channel names: cut to 128 bytes, or padded
            // with zeros up to 128.
            byte[] nameBytes = UnicodeEncoding.Unicode.GetBytes(mCommand.CommandName);
            if(nameBytes.Length > 0 && nameBytes.Length <= 128)
            {
            	Array.Copy(nameBytes, 0, bytesForSend, startIndex, nameBytes.Length); startIndex += nameBytes.Length;
            }
            else if(nameBytes.Length > 0)
            {
            	Array.Copy(nameBytes, 0, bytesForSend, startIndex, 128); startIndex += 128;
            }
			int addIndex = 128 - nameBytes.Length;
			if(addIndex > 0)
			{
				Array.Copy(new byte[addIndex], 0, bytesForSend, startIndex, addIndex); startIndex += addIndex;
			}
			Array.Copy(BitConverter.GetBytes(mCommand.Index), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(mCommand.NumBitNc), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(mCommand.IntDataSize), 0, bytesForSend, startIndex, 4); startIndex += 4;
            if(mCommand.IntDataSize > 0)
            {
            	// At most MaxIpdCycleIntParamCount_C values are written, even if IntDataSize is
            	// larger. That keeps the integer area a fixed number of 4-byte slots.
            	for(int i = 0; i < PcNcConstants.MaxIpdCycleIntParamCount_C && i < mCommand.IntDataSize; i++)
            	{
            		Array.Copy(BitConverter.GetBytes(mCommand.IntData[i]), 0, bytesForSend, startIndex, 4); startIndex += 4;
            	}
            }
        	// The unused slots are filled with zero words. Example: with IntDataSize 3, three
        	// values are written, then (limit − 3) zeros. If IntDataSize is above the limit, this
        	// is negative and nothing is added.
        	addIndex = PcNcConstants.MaxIpdCycleIntParamCount_C - (int)mCommand.IntDataSize;
        	if(addIndex > 0)
        	{
        		for(int i = 0; i < addIndex; i++)
        		{
        			// GetBytes(0) takes an int here, so each padding entry is exactly 4 bytes.
        			Array.Copy(BitConverter.GetBytes(0), 0, bytesForSend, startIndex, 4); startIndex += 4;
        		}
        	}
        	
        	Array.Copy(BitConverter.GetBytes(mCommand.FloatDataSize), 0, bytesForSend, startIndex, 4); startIndex += 4;
            if(mCommand.FloatDataSize > 0)
            {
            	// The float parameters follow the same rule as the integers: at most
            	// MaxIpdCycleFloatParamCount_C values, then zero words for the rest. The float
            	// area therefore always has its full fixed size.
            	for(int i = 0; i < PcNcConstants.MaxIpdCycleFloatParamCount_C && i < mCommand.FloatDataSize; i++)
            	{
            		Array.Copy(BitConverter.GetBytes(mCommand.FloatData[i]), 0, bytesForSend, startIndex, 4); startIndex += 4;
            	}
            }
        	addIndex = PcNcConstants.MaxIpdCycleFloatParamCount_C - (int)mCommand.FloatDataSize;
        	if(addIndex > 0)
        	{
        		for(int i = 0; i < addIndex; i++)
        		{
        			Array.Copy(BitConverter.GetBytes(0), 0, bytesForSend, startIndex, 4); startIndex += 4;
        		}
        	}
            
            Array.Copy(BitConverter.GetBytes(mCommand.NumBitPlc), 0, bytesForSend, startIndex, 4); startIndex += 4;
            // номер канала определяется каналом-родителем
            Array.Copy(BitConverter.GetBytes(mCommand.GetChannel().ChanNumber), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(mCommand.Time_Mfunc), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(mCommand.AddDataSize), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(mCommand.DescriptionSize), 0, bytesForSend, startIndex, 4); startIndex += 4;
            // NumBitConfNc comes after the two sizes and before the reserves. GetMCommandAt
            // expects this same order.
            Array.Copy(BitConverter.GetBytes(mCommand.NumBitConfNc), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(mCommand.Reserve1), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(mCommand.Reserve2), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(mCommand.Reserve3), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(mCommand.Reserve4), 0, bytesForSend, startIndex, 4); startIndex += 4;
            if(mCommand.AddDataSize > 0)
            {
            	Array.Copy(mCommand.AddData, 0, bytesForSend, startIndex, mCommand.AddDataSize);
            	startIndex += (int)mCommand.AddDataSize;
            }
            if(mCommand.DescriptionSize > 0)
            {
            	Array.Copy(mCommand.GetDescriptionData(), 0, bytesForSend, startIndex, mCommand.DescriptionSize);
            	startIndex += (int)mCommand.DescriptionSize;
            }
            if(clientNc.HandleXdata((uint)bytesForSend.Length, bytesForSend, out outData, out count) != ErrorCodes.NoError)
            	return ErrorCodes.NullPointer;
           	
            return ErrorCodes.NoError;
        }
        
        // Получение конфигурации канала из ядра
        public virtual ErrorCodes GetChannelAt(MCommandsConfig config, uint channelIndex, out PlcChannel channel, out uint mCommandCount)
        {
            channel = null;
            mCommandCount = 0;
            byte[] recData = null;
            uint count = 0;
            if(config == null)
            	return ErrorCodes.NullPointer;
            byte[] bytesForSend = null;
            // The request is three words: the two command codes and the channel index.
            int reqSize = 4*3;
            try
            {
            	bytesForSend = new byte[reqSize];
            }
            catch (Exception exc)
            { 
                Logger.LogException(exc);
                return ErrorCodes.NullPointer;
            }
            int startIndex = 0;
            
            Array.Copy(BitConverter.GetBytes((uint)NcTxcCodes.NC_XCODE_HAL_SPECIFIC_CMD), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes((uint)PlcNcCfgCodes.PLC_CFG_COMMAND_GET_CONFIG_PART_CHANNEL), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(channelIndex), 0, bytesForSend, startIndex, 4); startIndex += 4;
            
            if(clientNc.HandleXdata((uint)bytesForSend.Length, bytesForSend, out recData, out count) != ErrorCodes.NoError)
            	return ErrorCodes.NullPointer;
            // 164 is the fixed part of the reply: three words, the name field and six words. That
            // leaves 164 − 36 = 128 bytes for the name, the same size SendChannelToKernel writes.
            int retLen = 164;
            if(recData == null || recData.Length < retLen)
            {
            	return ErrorCodes.NullPointer;
            }
            uint aDataSize = 0;
            uint descrSize = 0;
            try
            {
            	// The child is created through config.AddChild, so the channel object that is
            	// returned comes from the configuration itself.
            	channel = (PlcChannel)config.AddChild();
            }
            catch (Exception exc)
            { 
                Logger.LogException(exc);
                return ErrorCodes.NullPointer;
            }
            startIndex = 0;
            channel.ChanEnabled = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            mCommandCount = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            channel.ChanNumber = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            // The name is decoded as UTF-16 over NameLength bytes, and trailing NULs are trimmed.
            // This removes the zero padding added when the name was sent.
            channel.ChanUserName = UnicodeEncoding.Unicode.GetString(recData, startIndex, NcPlcMCommandsCfgHeader.NameLength);
            channel.ChanUserName = channel.ChanUserName.TrimEnd('\0');
            startIndex += NcPlcMCommandsCfgHeader.NameLength;
            channel.Reserve1 = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            channel.Reserve2 = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
    		channel.Reserve3 = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
    		channel.Reserve4 = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            aDataSize = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            channel.AddDataSize = aDataSize;
            descrSize = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            
            // Add data and description must fit after the fixed part. Example: aDataSize 16 and
            // descrSize 8 need at least 164 + 16 + 8 = 188 bytes. As before, int plus uint is
            // computed as long, so it cannot wrap.
            if(recData.Length < retLen + aDataSize + descrSize)
            {
            	return ErrorCodes.NullPointer;
            }
            if(aDataSize > 0)
            {
            	Array.Copy(recData, startIndex, channel.AddData, 0, aDataSize);
            	startIndex += (int)aDataSize;
            }
            channel.SetDescription(recData, startIndex, descrSize);
            return ErrorCodes.NoError;
        }
        
        // Получение конфигурации М-команды из ядра
        public virtual ErrorCodes GetMCommandAt(PlcChannel channel, uint mCommandIndex, out PlcMCommand mCommand)
        {
            mCommand = null;
            byte[] recData = null;
            uint count = 0;
            if(channel == null)
            	return ErrorCodes.NullPointer;
            byte[] bytesForSend = null;
            // The request is four words: the two command codes, the channel's Index (not its
            // ChanNumber), and the command index within that channel.
            int reqSize = 4*4;
            try
            {
            	bytesForSend = new byte[reqSize];
            }
            catch (Exception exc)
            { 
                Logger.LogException(exc);
                return ErrorCodes.NullPointer;
            }
            int startIndex = 0;
            
            Array.Copy(BitConverter.GetBytes((uint)NcTxcCodes.NC_XCODE_HAL_SPECIFIC_CMD), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes((uint)PlcNcCfgCodes.PLC_CFG_COMMAND_GET_CONFIG_PART_M_COMMAND), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(channel.Index), 0, bytesForSend, startIndex, 4); startIndex += 4;
            Array.Copy(BitConverter.GetBytes(mCommandIndex), 0, bytesForSend, startIndex, 4); startIndex += 4;
            
            if(clientNc.HandleXdata((uint)bytesForSend.Length, bytesForSend, out recData, out count) != ErrorCodes.NoError)
            	return ErrorCodes.NullPointer;
            // This is the fixed-length check, done before any object is created. Add data and
            // description are checked separately further down.
            int retLen = 4*13 + NcPlcMCommandsCfgHeader.NameLength + 2 + PcNcConstants.MaxIpdCycleIntParamCount_C*4 + PcNcConstants.MaxIpdCycleFloatParamCount_C*4;
            if(recData == null || recData.Length < retLen)
            {
            	return ErrorCodes.NullPointer;
            }

            uint aDataSize = 0;
            uint descrSize = 0;
            try
            {
            	mCommand = (PlcMCommand)channel.AddChild();
            }
            catch (Exception exc)
            { 
                Logger.LogException(exc);
                return ErrorCodes.NullPointer;
            }
            startIndex = 0;
            // The first reply word is at the position where SendMCommandToKernel puts the config
            // size. It is read only to move the offset past it.
            BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            mCommand.CommandName = UnicodeEncoding.Unicode.GetString(recData, startIndex, NcPlcMCommandsCfgHeader.NameLength);
            mCommand.CommandName = mCommand.CommandName.TrimEnd('\0');
            startIndex += NcPlcMCommandsCfgHeader.NameLength;
            uint num = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            uint mCommandIndex2 = mCommand.Index;
            mCommand.NumBitNc = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            // The count is taken from the first byte of its 4-byte word, so it ranges from 0 to
            // 255. The offset still moves past the full word.
            mCommand.IntDataSize = recData[startIndex]; startIndex += 4;
            IpdIntParams recIp = new IpdIntParams();
            // The whole integer parameter struct is marshalled from the reply. The offset then
            // moves by its marshalled size, and only the first IntDataSize values are copied into
            // the command.
            MarshalHelper.ByteArrayToStruct<IpdIntParams>(recData, startIndex, ref recIp);
            startIndex += (int)MarshalHelper.SizeOf(recIp);
            for(int i = 0; i < mCommand.IntDataSize; i++)
            {
            	mCommand.IntData[i] = recIp.Value[i];
            }
            // The float count is read the same way: one byte out of a 4-byte word. The float
            // struct is then marshalled and copied just like the integer one.
            mCommand.FloatDataSize = recData[startIndex]; startIndex += 4;
            IpdFloatParams recFp = new IpdFloatParams();
            MarshalHelper.ByteArrayToStruct<IpdFloatParams>(recData, startIndex, ref recFp);
            startIndex += (int)MarshalHelper.SizeOf(recFp);
            for(int i = 0; i < mCommand.FloatDataSize; i++)
            {
            	mCommand.FloatData[i] = recFp.Value[i];
            }
            
            mCommand.NumBitPlc = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            uint mchanNum = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            mCommand.Time_Mfunc = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            aDataSize = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            mCommand.AddDataSize = aDataSize;
            descrSize = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            mCommand.NumBitConfNc = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            mCommand.Reserve1 = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            mCommand.Reserve2 = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
    		mCommand.Reserve3 = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
    		mCommand.Reserve4 = BitConverter.ToUInt32(recData, startIndex); startIndex += 4;
            
            // The add-data and description sizes come from the fixed part, and their bytes must
            // fit in the reply on top of retLen. If they don't, NullPointer is returned, even
            // though mCommand has already been created by AddChild.
            if(recData.Length < retLen + aDataSize + descrSize)
            {
            	return ErrorCodes.NullPointer;
            }
            if(aDataSize > 0)
            {
            	Array.Copy(recData, startIndex, mCommand.AddData, 0, aDataSize);
            	startIndex += (int)aDataSize;
            }
            // The description is read from just after the add data, and SetDescription is called
            // even when descrSize is 0.
            mCommand.SetDescription(recData, startIndex, descrSize);
            return ErrorCodes.NoError;
        }
    }
}
