/// <summary>
/// Fifteen languages; EN is zero, so an unset value means EN.
/// </summary>
public enum eLanguage
{
	EN,
	EN_US,
	FR_FR,
	DE_DE,
	IT_IT,
	ES_ES,
	ES_LA,
	PT_PT,
	PT_BR,
	PL_PL,
	RU_RU,
	JA_JP,
	KO_KR,
	ZH_CH,
	ZH_TW,
}
