/// <summary>
/// Holds project and assembly version constants as compile-time strings. Both classes carry
/// identical values.
/// </summary>
internal static class ProjectVersionInfo
{
	internal const string Number = "23.60.0.0";
	internal const string InfoText = "trunk";
}

internal static class AssemblyVersionInfo
{
	internal const string Number = "23.60.0.0";
	internal const string InfoText = "trunk";
}
