/*
 * Fills the poems list in one fixed order and then works out tallies from it: poems per level,
 * poems in four of the styles, and the total. The list and every count are set only by this
 * method, so they hold meaningful values only after it has run. The counts are taken from the
 * finished list, so an entry added to the table is counted without any other change.
 */
using TMPro;
using UnityEngine;
using System.Collections.Generic;

public partial class PoemController : MonoBehaviour
{
    /// <summary>
    /// Builds the poem table. The list index is the poem number that save files hold, so poems are
    /// only ever added at the end. Then counts the poems per level and per style.
    /// </summary>
    public void PoemDataBase()
    {
        // A new list replaces any earlier one, so a second run does not duplicate entries.
        poems = new List<Poem>();
        // Titles are not unique: two entries further down are both titled 绝句 and have the same
        // author. A poem is therefore identified only by its position in this list.
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 0, "静夜思", "李白", "床前明月光，疑是地上霜。举头望明月，低头思故乡。", DynastyEnum.唐, 1, false, true));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 0, "春晓", "孟浩然", "春眠不觉晓，处处闻啼鸟。夜来风雨声，花落知多少。", DynastyEnum.唐, 1, false, true));
        poems.Add(new Poem(YanEnum.五, StyleEnum.古诗, 0, "咏鹅", "骆宾王", "鹅鹅鹅，曲项向天歌。白毛浮绿水，红掌拨清波。", DynastyEnum.唐, 1, true, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 0, "悯农", "李绅", "锄禾日当午，汗滴禾下土。谁知盘中餐，粒粒皆辛苦。", DynastyEnum.唐, 1, false, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 0, "画", "王维", "远看山有色，近听水无声。春去花还在，人来鸟不惊。", DynastyEnum.唐, 1, false, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 0, "风", "李峤", "解落三秋叶，能开二月花。过江千尺浪，入竹万竿斜。", DynastyEnum.唐, 1, false, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 0, "池上", "白居易", "小娃撑小艇，偷采白莲回。不解藏踪迹，浮萍一道开。", DynastyEnum.唐, 1, false, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 0, "登鹳雀楼", "王之涣", "白日依山尽，黄河入海流。欲穷千里目，更上一层楼。", DynastyEnum.唐, 2, false, true));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 0, "赠汪伦", "李白", "李白乘舟将欲行，忽闻岸上踏歌声。桃花潭水深千尺，不及汪伦送我情。", DynastyEnum.唐, 1, false, true));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 0, "小池", "杨万里", "泉眼无声惜细流，树阴照水爱晴柔。小荷才露尖尖角，早有蜻蜓立上头。", DynastyEnum.宋, 1, false, false));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 0, "咏柳", "贺知章", "碧玉妆成一树高，万条垂下绿丝绦。不知细叶谁裁出，二月春风似剪刀。", DynastyEnum.唐, 2, false, false));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 0, "望庐山瀑布", "李白", "日照香炉生紫烟，遥看瀑布挂前川。飞流直下三千尺，疑是银河落九天。", DynastyEnum.唐, 2, false, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 0, "江雪", "柳宗元", "千山鸟飞绝，万径人踪灭。孤舟蓑笠翁，独钓寒江雪。", DynastyEnum.唐, 2, false, true));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 0, "梅花", "王安石", "墙角数枝梅，凌寒独自开。遥知不是雪，为有暗香来。", DynastyEnum.宋, 2, false, false));
        // An entry with 0 in this argument can sit among entries with 1 and 2, so that value is
        // not the level slot used for counting.
        poems.Add(new Poem(YanEnum.四, StyleEnum.古诗, 0, "关雎", "诗经", "关关雎鸠，在河之洲。窈窕淑女，君子好逑。", DynastyEnum.先秦, 0, false, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.乐府, 0, "江南", "汉乐府", "江南可采莲，莲叶何田田。鱼戏莲叶间。鱼戏莲叶东，鱼戏莲叶西，鱼戏莲叶南，鱼戏莲叶北。", DynastyEnum.汉, 1, false, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 1, "寻隐者不遇", "贾岛", "松下问童子，言师采药去。只在此山中，云深不知处。", DynastyEnum.唐, 1, false, true));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 1, "夜宿山寺", "李白", "危楼高百尺，手可摘星辰。不敢高声语，恐惊天上人。", DynastyEnum.唐, 2, false, false));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 1, "绝句", "杜甫", "两个黄鹂鸣翠柳，一行白鹭上青天。窗含西岭千秋雪，门泊东吴万里船。", DynastyEnum.唐, 2, false, false));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 1, "晓出净慈寺送林子方", "杨万里", "毕竟西湖六月中，风光不与四时同。接天莲叶无穷碧，映日荷花别样红。", DynastyEnum.宋, 2, false, false));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 1, "早发白帝城", "李白", "朝辞白帝彩云间，千里江陵一日还。两岸猿声啼不住，轻舟已过万重山。", DynastyEnum.唐, 0, false, true));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 1, "山行", "杜牧", "远上寒山石径斜，白云生处有人家。停车坐爱枫林晚，霜叶红于二月花。", DynastyEnum.唐, 3, false, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.古诗, 1, "七步诗", "曹植", "煮豆燃豆萁，豆在釜中泣。本是同根生，相煎何太急。", DynastyEnum.三国, 0, true, false));
        poems.Add(new Poem(YanEnum.四, StyleEnum.古诗, 1, "采薇", "诗经", "昔我往矣，杨柳依依。今我来思，雨雪霏霏。", DynastyEnum.先秦, 0, false, false));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 1, "大林寺桃花", "白居易", "人间四月芳菲尽，山寺桃花始盛开。长恨春归无觅处，不知转入此中来。", DynastyEnum.唐, 0, false, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 1, "相思", "王维", "红豆生南国，春来发几枝。愿君多采撷，此物最相思。", DynastyEnum.唐, 0, false, true));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 1, "鹿柴", "王维", "空山不见人，但闻人语响。返景入深林，复照青苔上。", DynastyEnum.唐, 0, false, true));
        // The only entry here with YanEnum.其他 apart from one later entry, whose style is 词.
        poems.Add(new Poem(YanEnum.其他, StyleEnum.乐府, 1, "敕勒歌", "北朝民歌", "敕勒川，阴山下。天似穹庐，笼盖四野。天苍苍，野茫茫。风吹草低见牛羊。", DynastyEnum.南北朝, 2, false, false));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 2, "暮江吟", "白居易", "一道残阳铺水中，半江瑟瑟半江红。可怜九月初三夜，露似真珠月似弓。", DynastyEnum.唐, 4, false, false));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 2, "题西林壁", "苏轼", "横看成岭侧成峰，远近高低各不同。不识庐山真面目，只缘身在此山中。", DynastyEnum.宋, 4, false, false));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 2, "饮湖上初晴后雨", "苏轼", "水光潋滟晴方好，山色空蒙雨亦奇。欲把西湖比西子，淡妆浓抹总相宜。", DynastyEnum.宋, 3, false, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 2, "夏日绝句", "李清照", "生当作人杰，死亦为鬼雄。至今思项羽，不肯过江东。", DynastyEnum.宋, 4, false, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 2, "独坐敬亭山", "李白", "众鸟高飞尽，孤云独去闲。相看两不厌，只有敬亭山。", DynastyEnum.唐, 4, false, false));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 2, "春日", "朱熹", "胜日寻芳泗水滨，无边光景一时新。等闲识得东风面，万紫千红总是春。", DynastyEnum.宋, 6, false, false));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 2, "元日", "王安石", "爆竹声中一岁除，春风送暖入屠苏。千门万户曈曈日，总把新桃换旧符。", DynastyEnum.宋, 3, false, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 2, "绝句", "杜甫", "迟日江山丽，春风花草香。泥融飞燕子，沙暖睡鸳鸯。", DynastyEnum.唐, 3, false, false));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 2, "望天门山", "李白", "天门中断楚江开，碧水东流至此回。两岸青山相对出，孤帆一片日边来。", DynastyEnum.唐, 3, false, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.乐府, 2, "游子吟", "孟郊", "慈母手中线，游子身上衣。临行密密缝，意恐迟迟归。谁言寸草心，报得三春晖。", DynastyEnum.唐, 0, false, true));
        // Its style, 词, matches none of the four counters below, so this poem is counted only in
        // levelCount and totalCount.
        poems.Add(new Poem(YanEnum.其他, StyleEnum.词, 2, "忆江南", "白居易", "江南好，风景旧曾谙。日出江花红胜火，春来江水绿如蓝。能不忆江南。", DynastyEnum.唐, 0, false, false));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 3, "枫桥夜泊", "张继", "月落乌啼霜满天，江枫渔火对愁眠。姑苏城外寒山寺，夜半钟声到客船。", DynastyEnum.唐, 5, false, true));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 3, "示儿", "陆游", "死去元知万事空，但悲不见九州同。王师北定中原日，家祭无忘告乃翁。", DynastyEnum.宋, 5, false, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 3, "宿建德江", "孟浩然", "移舟泊烟渚，日暮客愁新。野旷天低树，江清月近人。", DynastyEnum.唐, 6, false, true));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 3, "黄鹤楼送孟浩然之广陵", "李白", "故人西辞黄鹤楼，烟花三月下扬州。孤帆远影碧空尽，惟见长江天际流。", DynastyEnum.唐, 4, false, true));
        // The first 律诗 entry. With the rest of the table, the 律诗 entries add 6 to lvshiCount.
        poems.Add(new Poem(YanEnum.五, StyleEnum.律诗, 3, "赋得古原草送别", "白居易", "离离原上草，一岁一枯荣。野火烧不尽，春风吹又生。远芳侵古道，晴翠接荒城。又送王孙去，萋萋满别情。", DynastyEnum.唐, 0, false, true));
        poems.Add(new Poem(YanEnum.五, StyleEnum.律诗, 3, "春夜喜雨", "杜甫", "好雨知时节，当春乃发生。随风潜入夜，润物细无声。野径云俱黑，江船火独明。晓看红湿处，花重锦官城。", DynastyEnum.唐, 6, false, false));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 3, "出塞", "王昌龄", "秦时明月汉时关，万里长征人未还。但使龙城飞将在，不教胡马度阴山。", DynastyEnum.唐, 4, false, true));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 3, "凉州词", "王翰", "葡萄美酒夜光杯，欲饮琵琶马上催。醉卧沙场君莫笑，古来征战几人回。", DynastyEnum.唐, 4, false, true));
        poems.Add(new Poem(YanEnum.五, StyleEnum.律诗, 4, "春望", "杜甫", "国破山河在，城春草木深。感时花溅泪，恨别鸟惊心。烽火连三月，家书抵万金。白头搔更短，浑欲不胜簪。", DynastyEnum.唐, 0, false, true));
        poems.Add(new Poem(YanEnum.七, StyleEnum.律诗, 4, "登高", "杜甫", "风急天高猿啸哀，渚清沙白鸟飞回。无边落木萧萧下，不尽长江滚滚来。万里悲秋常作客，百年多病独登台。艰难苦恨繁霜鬓，潦倒新停浊酒杯。", DynastyEnum.唐, 0, false, true));
        poems.Add(new Poem(YanEnum.五, StyleEnum.乐府, 4, "长歌行", "汉乐府", "青青园中葵，朝露待日晞。阳春布德泽，万物生光辉。常恐秋节至，焜黄华叶衰。百川东到海，何时复西归。少壮不努力，老大徒伤悲。", DynastyEnum.汉, 0, false, false));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 4, "泊船瓜洲", "王安石", "京口瓜洲一水间，钟山只隔数重山。春风又绿江南岸，明月何时照我还。", DynastyEnum.宋, 0, false, false));
        poems.Add(new Poem(YanEnum.五, StyleEnum.绝句, 4, "塞下曲", "卢纶", "月黑雁飞高，单于夜遁逃。欲将轻骑逐，大雪满弓刀。", DynastyEnum.唐, 4, false, true));
        poems.Add(new Poem(YanEnum.七, StyleEnum.律诗, 4, "黄鹤楼", "崔颢", "昔人已乘黄鹤去，此地空余黄鹤楼。黄鹤一去不复返，白云千载空悠悠。晴川历历汉阳树，芳草萋萋鹦鹉洲。日暮乡关何处是，烟波江上使人愁。", DynastyEnum.唐, 0, false, true));
        poems.Add(new Poem(YanEnum.五, StyleEnum.律诗, 4, "山居秋暝", "王维", "空山新雨后，天气晚来秋。明月松间照，清泉石上流。竹喧归浣女，莲动下渔舟。随意春芳歇，王孙自可留。", DynastyEnum.唐, 5, false, true));
        poems.Add(new Poem(YanEnum.七, StyleEnum.绝句, 4, "清明", "杜牧", "清明时节雨纷纷，路上行人欲断魂。借问酒家何处有，牧童遥指杏花村。", DynastyEnum.唐, 3, false, false));

        // Five slots, so every poem's level must lie between 0 and 4. A larger or negative level
        // throws when the loop indexes it.
        levelCount = new int[5];
        // Each poem adds to exactly one level slot and to at most one style counter, because the
        // style tests compare against different values.
        foreach (Poem p in poems)
        {
            levelCount[p.level]++;
            // Over this table the four tests add 40 to juejuCount, 6 to lvshiCount, 4 to
            // gushiCount and 4 to yuefuCount. Together with the one 词 poem, that makes the 55
            // entries.
            if (p.style == StyleEnum.绝句) juejuCount++;
            if (p.style == StyleEnum.律诗) lvshiCount++;
            if (p.style == StyleEnum.古诗) gushiCount++;
            if (p.style == StyleEnum.乐府) yuefuCount++;
        }
        // Taken from the list rather than summed from the counters, so poems in uncounted styles
        // are still included. The table currently gives 55.
        totalCount = poems.Count;
    }
}
