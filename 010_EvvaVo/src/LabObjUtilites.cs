/*
 * Releases objects and compares lists. Destroy frees COM objects through Marshal.ReleaseComObject
 * when running on Windows outside Mono, and disposes anything else that implements IDisposable;
 * any exception is logged instead of propagating.
 */
using System;
using System.Collections;

namespace EvvaVo
{
    public sealed class LabObjUtilites
    {
        public static void Destroy(object obj)
        {
            if (obj == null)
            {
                return;
            }
            try
            {
                // A COM object on a platform other than Windows, or under Mono, falls through to
                // the IDisposable branch.
                if (System.Runtime.InteropServices.Marshal.IsComObject(obj) && OSUtilites.IsWindowsPlatform())
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
                }
                else
                {
                    var disp_obj = obj as IDisposable;
                    if (disp_obj != null)
                    {
                        disp_obj.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Does the same as Destroy(object) and then sets the caller's variable to null, even when
        /// releasing threw, so the caller no longer holds the reference.
        /// </summary>
        public static void Destroy<T>(ref T obj) where T : class
        {
            if (obj == null)
            {
                return;
            }
            try
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(obj) && OSUtilites.IsWindowsPlatform())
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
                }
                else
                {
                    var disp_obj = obj as IDisposable;
                    if (disp_obj != null)
                    {
                        disp_obj.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            obj = null;
        }

        /// <summary>
        /// Compares element by element with object.Equals in index order, so the same items in a
        /// different order are unequal; two empty lists are equal.
        /// </summary>
        public static bool ArrayEquals(IList first, IList second)
        {
            if (first == second) return true; //Same object or both null
            if (first == null || second == null) return false; //Only one is null
            if (first.Count != second.Count) return false; //Not the same length
            //Start by comparing the value stored at each location
            for (int i = 0; i < first.Count; i++)
            {
                // Not the same value at a particular index
                if (!Equals(first[i], second[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
