/// <summary>
/// Twenty-nine members numbered 0 to 28 in order. Each testN after the first equals N−1; for
/// example, test5 is 4.
/// </summary>
public enum iPhoneGeneration
{
	test = 0,
	test2 = 1,
	test3 = 2,
	test4 = 3,
	test5 = 4,
	test6 = 5,
	test7 = 6,
	test8 = 7,
	test9 = 8,
	test10 = 9,
	test11 = 10,
	test12 = 11,
	test13 = 12,
	test14 = 13,
	test15 = 14,
	test16 = 15,
	test17 = 16,
	test18 = 17,
	test19 = 18,
	test20 = 19,
	test21 = 20,
	test22 = 21,
	test23 = 22,
	test24 = 23,
	test25 = 24,
	test26 = 25,
	test27 = 26,
	test28 = 27,
	test29 = 28
}
