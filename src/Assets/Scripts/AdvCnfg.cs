// Настройки баланса игры
public static class AdvCnfg
{
	// репутация фракции за потопленный корабль (и союзной фракции)
	public static int frac_points = 10;
	public static int frac_points_allay = 5;

	// репутация, с которой пускают в город фракции, и плата за вход без неё
	public static int Frac_town_access = -100;
	public static int PortEnterPrice = 500;

	// цена открытия слота перка (первый, второй)
	public static int OpenSlotPrc1 = 5000;
	public static int OpenSlotPrc2 = 15000;

	// пиастров за единицу прочности при ремонте
	public static float MulPriceRepair = 0.5f;

	// % пиастров, теряемых при гибели корабля
	public static int LosePiaPerc = 10;

	// % шанс, что раненый при абордаже член команды погибнет
	public static int PercentKill = 50;

	// единица дальности стрельбы в мире
	public static float DistanceEtalon = 1f;

	// скорость плавания и хода часов на карте (часов в секунду = Time_Speed * MapSpeed_K * 0.8)
	public static float MapSpeed_K = 1f;
	public static float Time_Speed = 1f;
}
