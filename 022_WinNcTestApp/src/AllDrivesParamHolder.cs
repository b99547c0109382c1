using System;
using System.Collections.Generic;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Up to ten regulator parameter indexes read in one request for all drives
    /// (GetAllDrivesRegData); the values read are put into the regulators.
    /// </summary>
    public class AllDrivesParamHolder
    {
        /// <summary>
        /// Coefficients per drive in one ALL_DRIVE_REG_VALUES_T.
        /// </summary>
        public const int MaxParams = 10;

        protected List<int> _indexes = new List<int>();

        public int[] ParamIndexes
        {
            get { return _indexes.ToArray(); }
        }

        public bool HasSpace()
        {
            return _indexes.Count < MaxParams;
        }

        public void AddParam(int index)
        {
            if (!HasSpace())
                throw new InvalidOperationException("AllDrivesParamHolder is full");
            _indexes.Add(index);
        }

        /// <summary>
        /// The request carries the wanted indexes in regulator_k of every drive (-1 for unused);
        /// the reply holds the regulator type and the values in the same places.
        /// </summary>
        public ErrorCodes UpdateData(INcFunctions iNcFunctions, RegulatorCollection regulators)
        {
            if (iNcFunctions == null || regulators == null)
                return ErrorCodes.NullPointer;

            ALL_DRIVE_REG_VALUES_T data = new ALL_DRIVE_REG_VALUES_T();
            data.Reset();
            for (int d = 0; d < data.drive_k.Length; d++)
            {
                for (int j = 0; j < _indexes.Count; j++)
                    data.drive_k[d].regulator_k[j] = _indexes[j];
            }

            ErrorCodes err = iNcFunctions.DriverGetDrivesRegData(ref data);
            if (err != ErrorCodes.NoError)
                return err;

            for (int d = 0; d < data.drive_k.Length && d < regulators.Regulators.Count; d++)
            {
                BaseDrvRegulator reg = regulators.Regulators[d].GetBaseRegulator();
                reg.type = data.drive_k[d].Type;
                for (int j = 0; j < _indexes.Count; j++)
                {
                    if (_indexes[j] >= 0 && _indexes[j] < reg.parameters.Length)
                        reg.parameters[_indexes[j]] = data.drive_k[d].regulator_k[j];
                }
            }
            return ErrorCodes.NoError;
        }
    }
}
