/*
 * Operation contract with two parameterless steps that lift the high-frequency filters down or up.
 */
namespace IXVALIN.Filters.Operations
{
    internal interface ILiftHighFrequencyFiltersOperation
    {
        void LiftDown();

        void LiftUp();
    }
}
