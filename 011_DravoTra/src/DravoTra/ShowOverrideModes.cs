/*
 * Chooses how an override is shown; ShowProgressBarAndValue takes the next implicit value, 2,
 * after ShowValue = 1.
 */
namespace DravoTra
{
    public enum ShowOverrideModes { ShowProgressBar = 0, ShowValue = 1, ShowProgressBarAndValue }
}
