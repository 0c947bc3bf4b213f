/// <summary>
/// The story scenes: -1 is the special scene after a rebirth, 0 to 12 come between the stages
/// (12 after the last boss). One line a text box, with the tags StoryManager reads.
/// </summary>
public class StoryMaster
{
	/// <summary>
	/// Indexed by scene number plus one, so the 14 arrays cover scenes -1 through 12 in order;
	/// inserting or removing an array shifts every later scene onto the wrong number. Within a
	/// scene the strings are read in order, and a line may begin with bracketed tags before its
	/// text. In scene 1 the two branches follow the choice tag as label tags, with a storyEnd tag
	/// sitting between the left branch and the right label.
	/// </summary>
	static string[][] storyDataList = new string[][]
	{
		// -1
		new string[] {
			"[fadeIn][bg=room][bgm=story][chara=girl]",
			"……我又回到了这里。",
			"这一次，一定会更强。",
			"[bgmFadeOut][fadeOut]",
		},
		// 0
		new string[] {
			"[fadeIn][bg=town][bgm=story][chara=girl]",
			"这座城镇被头目们占领了。",
			"[se=door]只要不停地点击，就能打倒它们！",
			"[wait=0.5]那么，出发吧！",
			"[bgmFadeOut][fadeOut]",
		},
		// 1
		new string[] {
			"[fadeIn][bg=town][bgm=story][chara=girl]",
			"打倒了第一个头目！接下来走哪条路呢？",
			"[choice=choice_road]",
			"[label=left]走左边的路吧。",
			"[fadeOut]",
			"[storyEnd]",
			"[label=right]走右边的路吧。",
			"[fadeOut]",
		},
		// 2
		new string[] {
			"[fadeIn][bg=forest][bgm=story][chara=girl]",
			"森林里也有头目在等着。",
			"[fadeOut]",
		},
		// 3
		new string[] {
			"[fadeIn][bg=forest][bgm=story][chara=rival]",
			"哼，你就是那个到处点击的人吗？",
			"[chara=girl]没错，下一个就是你！",
			"[fadeOut]",
		},
		// 4
		new string[] {
			"[fadeIn][bg=river][bgm=story][chara=girl]",
			"收集硬币，去商店变强吧。",
			"[fadeOut]",
		},
		// 5
		new string[] {
			"[fadeIn][bg=river][bgm=story][chara=girl]",
			"[textSpeed=0.05]狂热的时候，硬币会像雨一样落下来！",
			"[fadeOut]",
		},
		// 6
		new string[] {
			"[fadeIn][bg=mountain][bgm=story][chara=girl]",
			"已经走了一半的路了。",
			"[fadeOut]",
		},
		// 7
		new string[] {
			"[fadeIn][bg=mountain][bgm=story][chara=rival]",
			"[voiceFlag=false]……你比想象中还要强。",
			"[voiceFlag=true][chara=girl]谢谢夸奖！",
			"[fadeOut]",
		},
		// 8
		new string[] {
			"[fadeIn][bg=castle][bgm=story][chara=girl]",
			"城堡就在眼前了。",
			"[fadeOut]",
		},
		// 9
		new string[] {
			"[fadeIn][bg=castle][bgm=story][chara=girl]",
			"城堡的守卫也倒下了。",
			"[fadeOut]",
		},
		// 10
		new string[] {
			"[fadeIn][bg=castle][bgm=story][chara=girl]",
			"[bgmCrossFade=tension]最后的头目就在前面。",
			"[bgmStop]准备好了吗？",
			"[fadeOut]",
		},
		// 11
		new string[] {
			"[fadeIn][bg=throne][bgm=tension][chara=rival]",
			"来吧，这是最后的战斗！",
			"[bgmFadeOut][fadeOut]",
		},
		// 12
		new string[] {
			"[fadeIn][bg=town][bgm=story][chara=girl]",
			"城镇终于恢复了和平。",
			"谢谢你一直陪着我！",
			"[ending]",
		},
	};

	/// <summary>
	/// Returns the stored array itself rather than a copy, so a caller that writes into it changes
	/// that scene for every later call.
	/// </summary>
	public static string[] GetStoryData(int no)
	{
		// The +1 offset maps scene -1 to index 0 and scene 12 to index 13; any no below -1 or
		// above 12 throws IndexOutOfRangeException.
		return storyDataList[no + 1];
	}
}
