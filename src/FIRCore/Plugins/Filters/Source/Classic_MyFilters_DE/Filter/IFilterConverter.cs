/*
 * Translates between filter naming schemes: one internal name into a FilterConverterResult, a
 * low/high RdNet name pair into one GllInternalName, and a sub name into a GllInternalName.
 */
namespace IXVALIN.Filters.Filter
{
    internal interface IFilterConverter
    {
        FilterConverterResult ConvertFilterDisplayNameToDisplayFilter(string filterGllInternalName);
        string ConvertRdnetDisplayNamesToGllInternalName(string lowFrequencyRdNet, string highFrequencyRdnet);
	    string ConvertSubFilterNameToGllInternalName(string subRDNetFiltername);
    }
}
