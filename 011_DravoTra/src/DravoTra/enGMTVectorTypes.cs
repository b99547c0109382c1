/*
 * Lists four vector kinds plus enAllVectors, which gets value 4, visible only inside this
 * assembly.
 */
namespace DravoTra
{
    internal enum enGMTVectorTypes { enGVector, enMVector, enTVector, enDVector, enAllVectors }
}
