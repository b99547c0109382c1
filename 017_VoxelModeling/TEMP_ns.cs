namespace PcNcTerminalCommon { } // TEMP until 013 compiles
