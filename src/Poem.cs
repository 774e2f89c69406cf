/// <summary>
/// Declares the enums a Poem is tagged with and the Poem record itself; YanEnum has explicit values
/// 0 and 3 to 8, while DynastyEnum and StyleEnum number their members from 0 in declaration order,
/// and every Poem constructor stamps the instance with the next value of one shared static counter.
/// </summary>
public enum YanEnum {其他 = 0, 三 = 3, 四 = 4, 五 = 5, 六 = 6, 七 = 7, 八 = 8};
public enum DynastyEnum{先秦, 汉, 三国, 晋, 南北朝, 隋, 唐, 五代十国, 宋, 辽, 金, 元, 明, 清, 民国, 当代, 未知};
public enum StyleEnum{绝句, 律诗, 古诗, 乐府, 其他, 词, 曲};
//style400
//0 绝句
//1 律诗
//2 古诗
//3 乐府
//4 其他
//5 词
//6 曲
public class Poem
	{
		/// <summary>
		/// Shared by all instances; each constructor reads it and then increments it, so the first
		/// poem built gets serialNumber 0 and the next gets 1.
		/// </summary>
		public static int serialNumberCount;
		public int serialNumber;
		public YanEnum yan;
		public StyleEnum style;
		public int level;
		public string title;
		public string poet;
		public string text;
		public DynastyEnum dynasty;
		public bool threeHundred;
		public int bubianGrade;
		public bool juejuEquivalent;
		public Poem(YanEnum yanP, StyleEnum styleP, int levelP, string titleP, string poetP, string textP, DynastyEnum dynastyP){
			serialNumber = serialNumberCount++;
			yan = yanP;
			style = styleP;
			level = levelP;
			poet = poetP;
			text = textP;
			dynasty = dynastyP;
			title = titleP;
		}
		/// <summary>
		/// A call with exactly seven arguments binds to the first constructor, because C# prefers
		/// an overload that needs no default values; the first two overloads leave bubianGrade at 0
		/// and threeHundred at false.
		/// </summary>
		public Poem(YanEnum yanP, StyleEnum styleP, int levelP, string titleP, string poetP, string textP, DynastyEnum dynastyP, bool jueju = false){
			serialNumber = serialNumberCount++;
			yan = yanP;
			style = styleP;
			level = levelP;
			poet = poetP;
			text = textP;
			dynasty = dynastyP;
			title = titleP;
			juejuEquivalent = jueju;
		}
		/// <summary>
		/// An int eighth argument selects this overload; a bool eighth argument goes to the
		/// previous one instead, since bool does not convert to int.
		/// </summary>
		public Poem(YanEnum yanP, StyleEnum styleP, int levelP, string titleP, string poetP, string textP, DynastyEnum dynastyP, int grade = 0, bool jueju = false, bool tH = false){
			serialNumber = serialNumberCount++;
			yan = yanP;
			style = styleP;
			level = levelP;
			poet = poetP;
			text = textP;
			dynasty = dynastyP;
			title = titleP;
			bubianGrade = grade;
			juejuEquivalent = jueju;
			threeHundred = tH;
		}
	}
