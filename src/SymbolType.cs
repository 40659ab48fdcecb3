/// <summary>
/// Seven symbol kinds, including floppy and nonocube symbols with savestate variants.
/// </summary>
public enum SymbolType {floppy,nonocube,floppySavestate,nonoSavestate,jinjo, availableNonos, external}
