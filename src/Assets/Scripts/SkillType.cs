// 스킬 / 미사일 / 알림창 타입
public enum CHARSKILL { AT = 0, AN = 1, HP = 2, AS = 3, RS = 4, TC = 5, BC = 6, EP = 7, PM = 8, DF = 9, CR = 13, CV = 14, DA = 15, DL = 16, CZ = 17, HO = 18, LU = 19, BO1 = 20, BO2 = 21 }

public enum AMMOTYPE { TC = 1, BC = 2, EP = 3, PM = 4 }

public enum MODALTYPE { ONEBUTTON = 0, TWOBUTTON = 1 }

/// <summary>
/// DIA3 is the value for which MnUI.OpenNotice shows its close button, object 5.
/// </summary>
public enum DIALOGTYPE { DIA1 = 0, DIA2 = 1, DIA3 = 2 }
