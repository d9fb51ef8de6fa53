/*
 * Looks up how many questions a named card holds in the activity being played, using card tables
 * written out in code for each activity. GetCardsInfoActivity turns an activity key into a new
 * list of top-level cards, and GetTotalQuestions stores that list in the shared static cardsInfo
 * the first time the load succeeds. The lookup then walks the list in order and only checks the
 * first letter of each top-level id: a 'C' card is matched by its own id or by one of its direct
 * participant cards, and a 'U' card only by its own id. Unknown activities and unknown cards are
 * logged and give 0.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static, so callers use the class name directly and all calls share the single
/// cardsInfo list.
/// </summary>
public class AchievementCardInfo
{
    /// <summary>
    /// Card list of the activity loaded by the first successful GetTotalQuestions call. Nothing in
    /// this class sets it back to null, so later calls keep searching this list even if
    /// ActivityManager.activityToPlay changes, unless other code resets this public field. If the
    /// activity key is unknown the load stores null here, and the next call tries the load again.
    /// </summary>
    public static List<CardInfo> cardsInfo = null;

    /// <summary>
    /// Returns questionsInCard for the first card in cardsInfo whose id equals namecard, searching
    /// top-level cards and, under 'C' cards, one level of participantCards. It returns 0 when the
    /// activity is unknown or no card matches, so callers can't tell a missing card from a card
    /// whose value is 0. For example, with activityToPlay "K5_LML_IST" and namecard "CAC_RIPST",
    /// the first top-level id starts with 'C' and is equal to the name, so that card's own
    /// questionsInCard comes back without looking at its four children.
    /// </summary>
    public static int GetTotalQuestions(string namecard)
    {
        // This runs on every call, before the cache check, so each lookup writes one log line.
        Debug.Log(">> GetTotalQuestions: " + namecard);
        // Lazy load: the list is built only on the first call, from whatever
        // ActivityManager.activityToPlay holds at that moment, and is reused after that.
        if (cardsInfo == null)
        {
            cardsInfo = GetCardsInfoActivity(ActivityManager.activityToPlay);
        }
        // The load gives null only through the default case of GetCardsInfoActivity, meaning the
        // activity key had no table.
        if (cardsInfo == null)
        {
            return 0;
        }

        // Top-level cards are checked in list order and each check returns at once, so when the
        // same id could be reached in two places, the first place in the list wins.
        for (int i = 0; i < cardsInfo.Count; i++)
        {
            CardInfo cardActual = cardsInfo[i];

            // Reading id[0] requires every top-level card to have a non-null id of at least one
            // character. Ids that start with any letter other than 'C' or 'U' fail both tests and
            // are skipped entirely, children included.
            if (cardActual.id[0] == 'C')
            {
                // String == compares the text ordinally and is case-sensitive. A null namecard is
                // never equal to an id, so it runs through the whole list and ends in the
                // not-found return.
                if (cardActual.id == namecard)
                {
                    return (cardActual.questionsInCard);
                }
                else
                {
                    // Only the parent's direct children are searched. A child's own
                    // participantCards are never opened, and a child's id is matched in full
                    // without any check of its first letter.
                    if (cardActual.participantCards != null)
                    {
                        int count = cardActual.participantCards.Count;
                        // An empty participant list is skipped here, and the search moves on to
                        // the next top-level card.
                        if (count > 0)
                        {
                            for (int j = 0; j < count; j++)
                            {
                                CardInfo participantCard = cardActual.participantCards[j];
                                // A child that matches returns its own questionsInCard and not the
                                // parent's, so asking for a child and asking for its parent give
                                // different values.
                                if (participantCard.id == namecard)
                                {
                                    return (participantCard.questionsInCard);
                                }
                            }
                        }
                    }
                }

            }

            // This is a separate test, not an else. A single first character can't be both 'C' and
            // 'U', so at most one of the two branches acts on a given card, and a 'U' card is
            // matched only by its own id.
            if (cardActual.id[0] == 'U')
            {
                if (cardActual.id == namecard)
                {
                    return (cardActual.questionsInCard);
                }
            }
        }
        // Reached when no card matched. For example, namecard "XYZ" against a list whose only card
        // is "CAC_RIPST" fails the 'C' id test and all four child tests, so the log line is
        // written and 0 comes back.
        Debug.Log("<ac> - Card [" + namecard + "] not found, review set");
        return 0;
    }

    //LIST OF CARDS IN EACH ACTIVITY
    public static List<CardInfo> GetCardsInfoActivity(string act)
    {
        // Builds the card table for an activity key. The key must match a case label exactly,
        // including letter case. Each call creates new list and CardInfo objects, so changes a
        // caller makes to a returned list don't carry over to the next call. An unknown key gives
        // null.
        Debug.Log("<ac> = GetCardsInfoActivity: " + act);
        // Most cases return one 'C' parent built with the (id, child list, true) constructor. A
        // few return a single 'U' card built with (id, number). K6_MLV_CNB and K5_LVN_DCC use
        // other constructors.
        switch (act)
        {

            // Parent CAC_HRLU with five children, each passed 1. Any of the five child ids is
            // found by the participant scan under the parent.
            case "PK3_LLV_DVU":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_HRLU", new List<CardInfo>{
                                    new CardInfo ("UAC_HRLUA",1),
                                    new CardInfo ("UAC_HRLUE",1),
                                    new CardInfo ("UAC_HRLUI",1),
                                    new CardInfo ("UAC_HRLUO",1),
                                    new CardInfo ("UAC_HRLUU",1)
                                }, true)
                    };

                };
            // A single child, UAC_RWWS, passed 26. Asking for CAC_RWWS returns the parent's
            // questionsInCard, and asking for UAC_RWWS returns the child's.
            case "K_LLV_SPC":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RWWS", new List<CardInfo>{
                                    new CardInfo ("UAC_RWWS",26)
                                }, true)
                    };

                };
            // Parent CAC_UOPR with two children, UAC_UOSPAB and UAC_UOSPE, each passed 1.
            case "PK3_LLK_DRP":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_UOPR", new List<CardInfo>{
                                    new CardInfo ("UAC_UOSPAB",1),
                                    new CardInfo ("UAC_UOSPE",1)
                                }, true)
                    };

                };
            // Parent CAC_DRAA with two children, each passed 3.
            case "PK4_LLI_SCC":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_DRAA", new List<CardInfo>{
                                    new CardInfo ("UAC_RPCE",3),
                                    new CardInfo ("UAC_RPE",3)
                                }, true)
                    };

                };
            // Parent CAC_RCMLU with 26 children, UAC_RLUA through UAC_RLUZ, each passed 1. A child
            // near the end of the list is found only after the earlier children are compared.
            case "PK4_LLK_DFLU":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RCMLU", new List<CardInfo>{
                                    new CardInfo ("UAC_RLUA",1),
                                    new CardInfo ("UAC_RLUB",1),
                                    new CardInfo ("UAC_RLUC",1),
                                    new CardInfo ("UAC_RLUD",1),
                                    new CardInfo ("UAC_RLUE",1),
                                    new CardInfo ("UAC_RLUF",1),
                                    new CardInfo ("UAC_RLUG",1),
                                    new CardInfo ("UAC_RLUH",1),
                                    new CardInfo ("UAC_RLUI",1),
                                    new CardInfo ("UAC_RLUJ",1),
                                    new CardInfo ("UAC_RLUK",1),
                                    new CardInfo ("UAC_RLUL",1),
                                    new CardInfo ("UAC_RLUM",1),
                                    new CardInfo ("UAC_RLUN",1),
                                    new CardInfo ("UAC_RLUO",1),
                                    new CardInfo ("UAC_RLUP",1),
                                    new CardInfo ("UAC_RLUQ",1),
                                    new CardInfo ("UAC_RLUR",1),
                                    new CardInfo ("UAC_RLUS",1),
                                    new CardInfo ("UAC_RLUT",1),
                                    new CardInfo ("UAC_RLUU",1),
                                    new CardInfo ("UAC_RLUV",1),
                                    new CardInfo ("UAC_RLUW",1),
                                    new CardInfo ("UAC_RLUX",1),
                                    new CardInfo ("UAC_RLUY",1),
                                    new CardInfo ("UAC_RLUZ",1)
                                }, true)
                    };

                };
            // Parent CAC_ILF with 54 children, each passed 1, given in pairs such as UAC_IFMAA
            // then UAC_IFMA. A name that matches no id here still ends in the logged not-found 0.
            case "PK3_LLV_MAC":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_ILF", new List<CardInfo>{
                                    new CardInfo ("UAC_IFMAA",1),
                                    new CardInfo ("UAC_IFMA",1),
                                    new CardInfo ("UAC_IFMAB",1),
                                    new CardInfo ("UAC_IFMB",1),
                                    new CardInfo ("UAC_IFMAC",1),
                                    new CardInfo ("UAC_IFMC",1),
                                    new CardInfo ("UAC_IFMAD",1),
                                    new CardInfo ("UAC_IFMD",1),
                                    new CardInfo ("UAC_IFMAE",1),
                                    new CardInfo ("UAC_IFME",1),
                                    new CardInfo ("UAC_IFMAF",1),
                                    new CardInfo ("UAC_IFMF",1),
                                    new CardInfo ("UAC_IFMAG",1),
                                    new CardInfo ("UAC_IFMG",1),
                                    new CardInfo ("UAC_IFMAH",1),
                                    new CardInfo ("UAC_IFMH",1),
                                    new CardInfo ("UAC_IFMAI",1),
                                    new CardInfo ("UAC_IFMI",1),
                                    new CardInfo ("UAC_IFMAJ",1),
                                    new CardInfo ("UAC_IFMJ",1),
                                    new CardInfo ("UAC_IFMAK",1),
                                    new CardInfo ("UAC_IFMK",1),
                                    new CardInfo ("UAC_IFMAL",1),
                                    new CardInfo ("UAC_IFML",1),
                                    new CardInfo ("UAC_IFMAM",1),
                                    new CardInfo ("UAC_IFMM",1),
                                    new CardInfo ("UAC_IFMAN",1),
                                    new CardInfo ("UAC_IFMN",1),
                                    new CardInfo ("UAC_IFMANN",1),
                                    new CardInfo ("UAC_IFMNN",1),
                                    new CardInfo ("UAC_IFMAO",1),
                                    new CardInfo ("UAC_IFMO",1),
                                    new CardInfo ("UAC_IFMAP",1),
                                    new CardInfo ("UAC_IFMP",1),
                                    new CardInfo ("UAC_IFMAQ",1),
                                    new CardInfo ("UAC_IFMQ",1),
                                    new CardInfo ("UAC_IFMAR",1),
                                    new CardInfo ("UAC_IFMR",1),
                                    new CardInfo ("UAC_IFMAS",1),
                                    new CardInfo ("UAC_IFMS",1),
                                    new CardInfo ("UAC_IFMAT",1),
                                    new CardInfo ("UAC_IFMT",1),
                                    new CardInfo ("UAC_IFMAU",1),
                                    new CardInfo ("UAC_IFMU",1),
                                    new CardInfo ("UAC_IFMAV",1),
                                    new CardInfo ("UAC_IFMV",1),
                                    new CardInfo ("UAC_IFMAW",1),
                                    new CardInfo ("UAC_IFMW",1),
                                    new CardInfo ("UAC_IFMAX",1),
                                    new CardInfo ("UAC_IFMX",1),
                                    new CardInfo ("UAC_IFMAY",1),
                                    new CardInfo ("UAC_IFMY",1),
                                    new CardInfo ("UAC_IFMAZ",1),
                                    new CardInfo ("UAC_IFMZ",1),
                                }, true)
                    };

                };
            // Parent CAC_MOIL with 26 children, UAC_SPIA through UAC_SPIZ, each passed 1.
            case "PK3_GME_SPI":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_MOIL", new List<CardInfo>{
                                    new CardInfo ("UAC_SPIA",1),
                                    new CardInfo ("UAC_SPIB",1),
                                    new CardInfo ("UAC_SPIC",1),
                                    new CardInfo ("UAC_SPID",1),
                                    new CardInfo ("UAC_SPIE",1),
                                    new CardInfo ("UAC_SPIF",1),
                                    new CardInfo ("UAC_SPIG",1),
                                    new CardInfo ("UAC_SPIH",1),
                                    new CardInfo ("UAC_SPII",1),
                                    new CardInfo ("UAC_SPIJ",1),
                                    new CardInfo ("UAC_SPIK",1),
                                    new CardInfo ("UAC_SPIL",1),
                                    new CardInfo ("UAC_SPIM",1),
                                    new CardInfo ("UAC_SPIN",1),
                                    new CardInfo ("UAC_SPIO",1),
                                    new CardInfo ("UAC_SPIP",1),
                                    new CardInfo ("UAC_SPIQ",1),
                                    new CardInfo ("UAC_SPIR",1),
                                    new CardInfo ("UAC_SPIS",1),
                                    new CardInfo ("UAC_SPIT",1),
                                    new CardInfo ("UAC_SPIU",1),
                                    new CardInfo ("UAC_SPIV",1),
                                    new CardInfo ("UAC_SPIW",1),
                                    new CardInfo ("UAC_SPIX",1),
                                    new CardInfo ("UAC_SPIY",1),
                                    new CardInfo ("UAC_SPIZ",1)
                                }, true)
                    };

                };
            // Parent CAC_HTGF with 17 children, each passed 1. The fourteenth is written UAC_RLUN,
            // and since ids are matched exactly, that string is the only name that reaches it. It
            // is the same text as a child in PK4_LLK_DFLU, and the two never meet because only one
            // activity's list is loaded at a time.
            case "PK4_LLK_DFLL":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_HTGF", new List<CardInfo>{
                                    new CardInfo ("UAC_RLLA",1),
                                    new CardInfo ("UAC_RLLB",1),
                                    new CardInfo ("UAC_RLLC",1),
                                    new CardInfo ("UAC_RLLD",1),
                                    new CardInfo ("UAC_RLLE",1),
                                    new CardInfo ("UAC_RLLF",1),
                                    new CardInfo ("UAC_RLLG",1),
                                    new CardInfo ("UAC_RLLH",1),
                                    new CardInfo ("UAC_RLLI",1),
                                    new CardInfo ("UAC_RLLJ",1),
                                    new CardInfo ("UAC_RLLK",1),
                                    new CardInfo ("UAC_RLLL",1),
                                    new CardInfo ("UAC_RLLM",1),
                                    new CardInfo ("UAC_RLUN",1),
                                    new CardInfo ("UAC_RLLO",1),
                                    new CardInfo ("UAC_RLLP",1),
                                    new CardInfo ("UAC_RLLQ",1)
                                }, true)
                    };

                };
            // A single top-level 'U' card built with (id, 12). Only its exact id matches, through
            // the 'U' branch, because there is no participant list to scan.
            case "PK_LIN_First_Day_School":
                {
                    return new List<CardInfo>{

                        new CardInfo("UAC_PK_LIN_First_Day_School", 12)
                    };

                };
            // Parent CAC_RNAPC with ten children, UAC_RNC1 through UAC_RNC10, each passed 1. Ids
            // are compared as whole strings, so UAC_RNC1 never matches UAC_RNC10.
            case "PK3_MLN_SN10":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RNAPC", new List<CardInfo>{
                                    new CardInfo ("UAC_RNC1",1),
                                    new CardInfo ("UAC_RNC2",1),
                                    new CardInfo ("UAC_RNC3",1),
                                    new CardInfo ("UAC_RNC4",1),
                                    new CardInfo ("UAC_RNC5",1),
                                    new CardInfo ("UAC_RNC6",1),
                                    new CardInfo ("UAC_RNC7",1),
                                    new CardInfo ("UAC_RNC8",1),
                                    new CardInfo ("UAC_RNC9",1),
                                    new CardInfo ("UAC_RNC10",1)
                                }, true)
                    };

                };
            // Parent CAC_EES with two children, UAC_EESL and UAC_EESA, each passed 1. The trailing
            // comma in the initializer is allowed and adds no element.
            case "PK3_MLV_ROS":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_EES", new List<CardInfo>{
                                    new CardInfo ("UAC_EESL",1),
                                    new CardInfo ("UAC_EESA",1),
                                }, true)
                    };

                };
            // Parent CAC_RCP with one child, UAC_RCN, passed 6.
            case "PK3_MLN_SN5":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RCP", new List<CardInfo>{
                                    new CardInfo ("UAC_RCN",6),
                                }, true)
                    };

                };
            // Parent CAC_RMC with two children, UAC_RCAM and UAC_RMS, each passed 6.
            case "PK4_MLN_DFK":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RMC", new List<CardInfo>{
                                    new CardInfo ("UAC_RCAM",6),
                                    new CardInfo ("UAC_RMS",6),
                                }, true)
                    };

                };
            // This case uses the (id, number, child list) constructor, with 9 for the parent and
            // nine children UAC_CNPS2 through UAC_CNPS10, and passes no true flag. The parent id
            // CAC_CNPS10 and the child id UAC_CNPS10 differ in their prefix, so each is reached by
            // its own name.
            case "K6_MLV_CNB":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_CNPS10",9, new List<CardInfo>{
                                    new CardInfo ("UAC_CNPS2",1),
                                    new CardInfo ("UAC_CNPS3",1),
                                    new CardInfo ("UAC_CNPS4",1),
                                    new CardInfo ("UAC_CNPS5",1),
                                    new CardInfo ("UAC_CNPS6",1),
                                    new CardInfo ("UAC_CNPS7",1),
                                    new CardInfo ("UAC_CNPS8",1),
                                    new CardInfo ("UAC_CNPS9",1),
                                    new CardInfo ("UAC_CNPS10",1)
                                })
                    };
                }
            ;
            // Parent CAC_RTSFG with ten children. The first nine are passed 1 and the last,
            // UAC_RTS20, is passed 3.
            case "K6_MLV_MFG":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RTSFG", new List<CardInfo>{
                                    new CardInfo ("UAC_RTS2",1),
                                    new CardInfo ("UAC_RTS3",1),
                                    new CardInfo ("UAC_RTS4",1),
                                    new CardInfo ("UAC_RTS5",1),
                                    new CardInfo ("UAC_RTS6",1),
                                    new CardInfo ("UAC_RTS8",1),
                                    new CardInfo ("UAC_RTS10",1),
                                    new CardInfo ("UAC_RTS12",1),
                                    new CardInfo ("UAC_RTS19",1),
                                    new CardInfo ("UAC_RTS20",3)
                                }, true)
                    };

                };
            // Parent CAC_SRIN with one child, UAC_SRIN, passed 1. The two ids differ only in their
            // first letter.
            case "PK3_GME_RIN":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_SRIN", new List<CardInfo>{
                                    new CardInfo ("UAC_SRIN",1),
                                }, true)
                    };

                };
            // A single top-level 'U' card built with (id, 12), matched only by its exact id.
            case "PK_MAT_Numbers_Cookies":
                {
                    return new List<CardInfo>{

                        new CardInfo("UAC_PK_MAT_Numbers_Cookies", 12)
                    };

                };
            // Parent CAC_APCRPB with two children, UAC_RPSBPI and UAC_CRPSB, each passed 5.
            case "S1G7_MLV_PR1":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_APCRPB", new List<CardInfo>{
                                    new CardInfo ("UAC_RPSBPI",5),
                                    new CardInfo ("UAC_CRPSB",5),
                                }, true)
                    };

                };
            // Parent CAC_APCRPC with two children, UAC_RPSCPI and UAC_CRPSC, each passed 4.
            case "S1G7_MLV_PR2":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_APCRPC", new List<CardInfo>{
                                    new CardInfo ("UAC_RPSCPI",4),
                                    new CardInfo ("UAC_CRPSC",4),
                                }, true)
                    };

                };
            // Parent CAC_HTLU with five children, each passed 1.
            case "PK3_LKV_TVU":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_HTLU", new List<CardInfo>{
                                    new CardInfo ("UAC_HTLUA",1),
                                    new CardInfo ("UAC_HTLUE",1),
                                    new CardInfo ("UAC_HTLUI",1),
                                    new CardInfo ("UAC_HTLUO",1),
                                    new CardInfo ("UAC_HTLUU",1)
                                }, true)
                    };

                };
            // Parent CAC_HTLL with five children, each passed 1. Their ids differ from those in
            // PK3_LKV_TVU in one letter, and since the compare is exact, the two sets never match
            // each other's names.
            case "PK3_LKV_TVL":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_HTLL", new List<CardInfo>{
                                    new CardInfo ("UAC_HTLLA",1),
                                    new CardInfo ("UAC_HTLLE",1),
                                    new CardInfo ("UAC_HTLLI",1),
                                    new CardInfo ("UAC_HTLLO",1),
                                    new CardInfo ("UAC_HTLLU",1)
                                }, true)
                    };

                };
            // Parent CAC_HTGF, the same parent id used in PK4_LLK_DFLL, here with eight children
            // each passed 1. The result depends only on which activity was loaded into cardsInfo.
            case "PK3_LKV_TGF":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_HTGF", new List<CardInfo>{
                                    new CardInfo ("UAC_HTFCU",1),
                                    new CardInfo ("UAC_HTFRE",1),
                                    new CardInfo ("UAC_HTFTR",1),
                                    new CardInfo ("UAC_HTFCI",1),
                                    new CardInfo ("UAC_HTFOV",1),
                                    new CardInfo ("UAC_HTFCO",1),
                                    new CardInfo ("UAC_HTFES",1),
                                    new CardInfo ("UAC_HTFPE",1)
                                }, true)
                    };

                };
            // Parent CAC_HTQN with six children, UAC_HTN0 through UAC_HTN5, each passed 1.
            case "PK3_MKV_TN5":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_HTQN", new List<CardInfo>{
                                    new CardInfo ("UAC_HTN0",1),
                                    new CardInfo ("UAC_HTN1",1),
                                    new CardInfo ("UAC_HTN2",1),
                                    new CardInfo ("UAC_HTN3",1),
                                    new CardInfo ("UAC_HTN4",1),
                                    new CardInfo ("UAC_HTN5",1)
                                }, true)
                    };

                };
            // Parent CAC_FRKT with one child, UAC_FRKT, passed 1.
            case "PK3_GME_RKT":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_FRKT", new List<CardInfo>{
                                    new CardInfo ("UAC_FRKT",1),
                                }, true)
                    };

                };
            // Parent CAC_MAZ with one child, UAC_MAZ, passed 1.
            case "K6_GME_LBR":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_MAZ", new List<CardInfo>{
                                    new CardInfo ("UAC_MAZ",1),
                                }, true)
                    };

                };
            // Parent CAC_RLCU with 27 children, each passed 1. UAC_RLCUNN sits between UAC_RLCUN
            // and UAC_RLCUO.
            case "K5_LKL_UCL":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RLCU", new List<CardInfo>{
                                    new CardInfo ("UAC_RLCUA",1),
                                    new CardInfo ("UAC_RLCUB",1),
                                    new CardInfo ("UAC_RLCUC",1),
                                    new CardInfo ("UAC_RLCUD",1),
                                    new CardInfo ("UAC_RLCUE",1),
                                    new CardInfo ("UAC_RLCUF",1),
                                    new CardInfo ("UAC_RLCUG",1),
                                    new CardInfo ("UAC_RLCUH",1),
                                    new CardInfo ("UAC_RLCUI",1),
                                    new CardInfo ("UAC_RLCUJ",1),
                                    new CardInfo ("UAC_RLCUK",1),
                                    new CardInfo ("UAC_RLCUL",1),
                                    new CardInfo ("UAC_RLCUM",1),
                                    new CardInfo ("UAC_RLCUN",1),
                                    new CardInfo ("UAC_RLCUNN",1),
                                    new CardInfo ("UAC_RLCUO",1),
                                    new CardInfo ("UAC_RLCUP",1),
                                    new CardInfo ("UAC_RLCUQ",1),
                                    new CardInfo ("UAC_RLCUR",1),
                                    new CardInfo ("UAC_RLCUS",1),
                                    new CardInfo ("UAC_RLCUT",1),
                                    new CardInfo ("UAC_RLCUU",1),
                                    new CardInfo ("UAC_RLCUV",1),
                                    new CardInfo ("UAC_RLCUW",1),
                                    new CardInfo ("UAC_RLCUX",1),
                                    new CardInfo ("UAC_RLCUY",1),
                                    new CardInfo ("UAC_RLCUZ",1)
                                }, true)
                    };

                };
            // Parent CAC_RLCL with 27 children built the same way as in K5_LKL_UCL, each passed 1.
            case "K5_LKL_LCL":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RLCL", new List<CardInfo>{
                                    new CardInfo ("UAC_RLCLA",1),
                                    new CardInfo ("UAC_RLCLB",1),
                                    new CardInfo ("UAC_RLCLC",1),
                                    new CardInfo ("UAC_RLCLD",1),
                                    new CardInfo ("UAC_RLCLE",1),
                                    new CardInfo ("UAC_RLCLF",1),
                                    new CardInfo ("UAC_RLCLG",1),
                                    new CardInfo ("UAC_RLCLH",1),
                                    new CardInfo ("UAC_RLCLI",1),
                                    new CardInfo ("UAC_RLCLJ",1),
                                    new CardInfo ("UAC_RLCLK",1),
                                    new CardInfo ("UAC_RLCLL",1),
                                    new CardInfo ("UAC_RLCLM",1),
                                    new CardInfo ("UAC_RLCLN",1),
                                    new CardInfo ("UAC_RLCLNN",1),
                                    new CardInfo ("UAC_RLCLO",1),
                                    new CardInfo ("UAC_RLCLP",1),
                                    new CardInfo ("UAC_RLCLQ",1),
                                    new CardInfo ("UAC_RLCLR",1),
                                    new CardInfo ("UAC_RLCLS",1),
                                    new CardInfo ("UAC_RLCLT",1),
                                    new CardInfo ("UAC_RLCLU",1),
                                    new CardInfo ("UAC_RLCLV",1),
                                    new CardInfo ("UAC_RLCLW",1),
                                    new CardInfo ("UAC_RLCLX",1),
                                    new CardInfo ("UAC_RLCLY",1),
                                    new CardInfo ("UAC_RLCLZ",1)
                                }, true)
                    };

                };
            // A single top-level 'U' card built with (id, 21).
            case "PK_KIN_First_Olympics":
                {
                    return new List<CardInfo>{

                        new CardInfo("UAC_PK_KIN_First_Olympics", 21)
                    };

                };
            // Parent CAC_RVGM with eight children, each passed 1.
            case "K5_LML_DJG1":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RVGM", new List<CardInfo>{
                                    new CardInfo ("UAC_RGEL",1),
                                    new CardInfo ("UAC_RGJA",1),
                                    new CardInfo ("UAC_RGRO",1),
                                    new CardInfo ("UAC_RGTA",1),
                                    new CardInfo ("UAC_RGSA",1),
                                    new CardInfo ("UAC_RGCLA",1),
                                    new CardInfo ("UAC_RGPOP",1),
                                    new CardInfo ("UAC_RGRAR",1)
                                }, true)
                    };

                };
            // Parent CAC_DSGA with two children: UAC_RSGRA passed 6 and UAC_RSAGU passed 8.
            case "K5_LML_DJG2":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_DSGA", new List<CardInfo>{
                                    new CardInfo ("UAC_RSGRA",6),
                                    new CardInfo ("UAC_RSAGU",8),
                                }, true)
                    };

                };
            // Parent CAC_RLNM with eight children, each passed 1. UAC_RNMC and UAC_RNMCM are
            // different ids under the exact compare.
            case "K5_LML_XMN":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RLNM", new List<CardInfo>{
                                    new CardInfo ("UAC_RNMC",1),
                                    new CardInfo ("UAC_RNMD",1),
                                    new CardInfo ("UAC_RNME",1),
                                    new CardInfo ("UAC_RNMF",1),
                                    new CardInfo ("UAC_RNMG",1),
                                    new CardInfo ("UAC_RNMA",1),
                                    new CardInfo ("UAC_RNMB",1),
                                    new CardInfo ("UAC_RNMCM",1)
                                }, true)
                    };

                };
            // Parent CAC_RIPST with four children passed 3, 5, 2 and 3. Asking for UAC_RIPSTP
            // returns that child's questionsInCard, found third in the participant scan.
            case "K5_LML_IST":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RIPST", new List<CardInfo>{
                                    new CardInfo ("UAC_RIPSTV",3),
                                    new CardInfo ("UAC_RIPSTC",5),
                                    new CardInfo ("UAC_RIPSTP",2),
                                    new CardInfo ("UAC_RIPSTT",3),
                                }, true)
                    };

                };
            // Parent CAC_RMSNM with six children passed 6, 7, 5, 7, 4 and 8.
            case "K5_LML_RMN":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RMSNM", new List<CardInfo>{
                                    new CardInfo ("UAC_RMLT",6),
                                    new CardInfo ("UAC_RMHB",7),
                                    new CardInfo ("UAC_RMOJ",5),
                                    new CardInfo ("UAC_RMWC",7),
                                    new CardInfo ("UAC_RMAA",4),
                                    new CardInfo ("UAC_RMMG",8),
                                }, true)
                    };

                };
            // Parent CAC_OTLNM with one child, UAC_OTLN, passed 8.
            case "K5_GME_RUN":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_OTLNM", new List<CardInfo>{
                                    new CardInfo ("UAC_OTLN",8),
                                }, true)
                    };

                };
            // Parent CAC_CCMP with one child, UAC_CCMP, passed 14.
            case "K5_GME_CMP":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_CCMP", new List<CardInfo>{
                                    new CardInfo ("UAC_CCMP",14),
                                }, true)
                    };

                };
            // A single top-level 'U' card built with (id, 19).
            case "K_MUS_First_Instrument":
                {
                    return new List<CardInfo>{

                        new CardInfo("UAC_K_MUS_First_Instrument", 19)
                    };

                };
            // Parent CAC_RLASSE with five children passed 3, 5, 2, 2 and 2. The fourth child's id
            // starts with UAD. Child ids get no first-letter check, so it is still found by its
            // exact name.
            case "K6_LNL_AEC":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RLASSE", new List<CardInfo>{
                                    new CardInfo ("UAC_RACDS",3),
                                    new CardInfo ("UAC_RACSA",5),
                                    new CardInfo ("UAC_RACSE",2),
                                    new CardInfo ("UAD_RACMA",2),
                                    new CardInfo ("UAC_RACPO",2),
                                }, true)
                    };

                };
            // Parent CAC_IOECVP with four children, each passed 1.
            case "K5_LNL_CVP":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_IOECVP", new List<CardInfo>{
                                    new CardInfo ("UAC_IECVSO",1),
                                    new CardInfo ("UAC_IECVPA",1),
                                    new CardInfo ("UAC_IECVPS",1),
                                    new CardInfo ("UAC_IECVPT",1),
                                }, true)
                    };

                };
            // Parent CAC_SOIC with five children passed 4, 5, 5, 5 and 5.
            case "K5_LNK_RCL":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_SOIC", new List<CardInfo>{
                                    new CardInfo ("UAC_ICRO",4),
                                    new CardInfo ("UAC_ICRG",5),
                                    new CardInfo ("UAC_ICRA",5),
                                    new CardInfo ("UAC_ICRPC",5),
                                    new CardInfo ("UAC_ICRP",5),
                                }, true)
                    };

                };
            // Parent CAC_IECCCA with two children: UAC_IRCEN passed 18 and UAC_RAPMMA passed 5.
            case "K6_LNK_RCA":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_IECCCA", new List<CardInfo>{
                                    new CardInfo ("UAC_IRCEN",18),
                                    new CardInfo ("UAC_RAPMMA",5),
                                }, true)
                    };

                };
            // Parent CAC_RROX with one child, UAC_RITOX, passed 1.
            case "K6_GME_ROX":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RROX", new List<CardInfo>{
                                    new CardInfo ("UAC_RITOX",1),
                                }, true)
                    };

                };
            // A single top-level 'U' card built with (id, 17).
            case "K_NAT_Extinction_Dinosaurs":
                {
                    return new List<CardInfo>{

                        new CardInfo("UAC_K_NAT_Extinction_Dinosaurs", 17)
                    };

                };
            // The only case with several top-level cards: CAC_CCIO, built from a list of id
            // strings, then two 'C' parents with three children each, then two 'U' cards. The
            // lookup reaches UAC_IAC_YELLOW through CAC_ITCP's participants and UAC_IAC_BROWN as a
            // top-level 'U' card, unless an earlier card in list order matches first.
            case "K5_LVN_DCC":
                {
                    return new List<CardInfo>{
                        new CardInfo ("CAC_CCIO",2, new List<string>{"CAC_ITCP", "CAC_ITCS", "UAC_IAC_BROWN","UAC_IAC_BLACK"}, true),
                        new CardInfo ("CAC_ITCP",3, new List<CardInfo>{
                            new CardInfo("UAC_IAC_YELLOW",1),
                            new CardInfo ("UAC_IAC_BLUE",1),
                            new CardInfo ("UAC_IAC_RED",1)
                        }),
                        new CardInfo ("CAC_ITCS", 3, new List<CardInfo>{
                            new CardInfo("UAC_IAC_ORANGE",1),
                            new CardInfo ("UAC_IAC_GREEN",1),
                            new CardInfo ("UAC_IAC_PURPLE",1)
                        }),
                        new CardInfo ("UAC_IAC_BROWN", 1),
                        new CardInfo ("UAC_IAC_BLACK", 1),
                    };
                };
            // Parent CAC_RCECH with one child, UAC_RCECH, passed 8.
            case "K5_MVL_VCR":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RCECH", new List<CardInfo>{
                                    new CardInfo ("UAC_RCECH",8),
                                },true)
                    };
                };
            // Parent CAC_RCVPR with one child, UAC_RCVPR, passed 16.
            case "K5_MVL_VPR":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_RCVPR", new List<CardInfo>{
                                    new CardInfo ("UAC_RCVPR",16),
                                },true)
                    };
                };
            // Parent CAC_REFCPG with three children: UAC_REF passed 2, UAC_REC passed 7 and
            // UAC_REP passed 17.
            case "K5_MVL_VFR":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_REFCPG", new List<CardInfo>{
                                    new CardInfo ("UAC_REF",2),
                                    new CardInfo ("UAC_REC",7),
                                    new CardInfo ("UAC_REP",17),
                                },true)
                    };
                };
             // Parent CAC_PMCP with one child, UAC_PMCP, passed 1.
             case "K5_GME_PMC":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_PMCP", new List<CardInfo>{
                                    new CardInfo ("UAC_PMCP",1),
                                }, true)
                    };

                };
            // Parent CAC_PDAR with one child, UAC_PDAR, passed 1.
            case "K5_GME_DAR":
                {
                    return new List<CardInfo>{

                        new CardInfo("CAC_PDAR", new List<CardInfo>{
                                    new CardInfo ("UAC_PDAR",1),
                                }, true)
                    };

                };
            // A single top-level 'U' card built with (id, 18).
            case "K_VIS_Trembling_Girl":
                {
                    return new List<CardInfo>{

                        new CardInfo("UAC_K_VIS_Trembling_Girl", 18)
                    };

                };
            // Parent CAC_REVPN with two children: UAC_IEVP passed 16 and UAC_IEVN passed 18.
            case "S1G7_LIE_ANV":
                {
                    return new List<CardInfo>{

                       new CardInfo("CAC_REVPN", new List<CardInfo>{
                           new CardInfo ("UAC_IEVP",16),
                           new CardInfo ("UAC_IEVN",18),
                       }, true)
                    };

                };
            // Parent CAC_RPIE with two children: UAC_RPES passed 28 and UAC_RPIS passed 29.
            case "S2G8_LIE_INC":
                {
                    return new List<CardInfo>{

                       new CardInfo("CAC_RPIE", new List<CardInfo>{
                           new CardInfo ("UAC_RPES",28),
                           new CardInfo ("UAC_RPIS",29)
                       }, true)
                    };

                };
            // Parent CAC_HUCSA with one child, UAC_RSACS, passed 4.
            case "K6_LIE_RRH":
                {
                    return new List<CardInfo>{

                       new CardInfo("CAC_HUCSA", new List<CardInfo>{
                           new CardInfo ("UAC_RSACS",4),
                       }, true)
                    };

                };
            // Parent CAC_IPPNRL with two children: UAC_IPNRL passed 11 and UAC_IPPRL passed 13.
            case "S2G9_GME_ALB":
                {
                    return new List<CardInfo>{

                       new CardInfo("CAC_IPPNRL", new List<CardInfo>{
                           new CardInfo ("UAC_IPNRL",11),
                           new CardInfo ("UAC_IPPRL",13)
                       }, true)
                    };

                };
            // A single top-level 'U' card built with (id, 19).
            case "K_INTER_My_Pink_Skateboard":
                {
                    return new List<CardInfo>{

                        new CardInfo("UAC_K_INTER_My_Pink_Skateboard", 19)
                    };

                };
            // Parent CAC_CMEG with six children, each passed 1. UAC_CMEGT and UAC_CMEGTE are
            // separate ids under the exact compare.
            case "K7_LIA_CEM":
                {
                    return new List<CardInfo>{

                       new CardInfo("CAC_CMEG", new List<CardInfo>{
                            new CardInfo ("UAC_CMEGF",1),
                            new CardInfo ("UAC_CMEGT",1),
                            new CardInfo ("UAC_CMEGTE",1),
                            new CardInfo ("UAC_CMEGS",1),
                            new CardInfo ("UAC_CMEGI",1),
                            new CardInfo ("UAC_CMEGA",1),
                       }, true)
                    };
                };
            // Parent CAC_RESCS with two children: UAC_RSEN passed 4 and UAC_RSEP passed 2.
            case "K7_LIA_CFE":
                {
                    return new List<CardInfo>{

                       new CardInfo("CAC_RESCS", new List<CardInfo>{
                           new CardInfo ("UAC_RSEN",4),
                           new CardInfo ("UAC_RSEP",2),
                       }, true)
                    };
                };
            // Parent CAC_CENP with two children: UAC_CENS passed 4 and UAC_CEPS passed 2.
            case "S1G7_GME_EPN":
                {
                    return new List<CardInfo>{

                       new CardInfo("CAC_CENP", new List<CardInfo>{
                           new CardInfo ("UAC_CENS",4),
                           new CardInfo ("UAC_CEPS",2),
                       }, true)
                    };
                };
            // A single top-level 'U' card built with (id, 21).
            case "K_INTRA_A_Day_Of_Bad_Mood":
                {
                    return new List<CardInfo>{

                        new CardInfo("UAC_K_INTRA_A_Day_Of_Bad_Mood", 21)
                    };

                };
            // Parent CAC_HUPE with three children passed 8, 6 and 6.
            case "K6_LIA_PEM":
                {
                    return new List<CardInfo>{

                       new CardInfo("CAC_HUPE", new List<CardInfo>{
                           new CardInfo ("UAC_TDASE",8),
                           new CardInfo ("UAC_ASEE",6),
                           new CardInfo ("UAC_TDE",6),
                       }, true)
                    };
                };
            // Any key without a case label ends here, including a null key and keys that differ
            // only in letter case. GetTotalQuestions turns the null into 0 and leaves cardsInfo
            // null.
            default:
                {
                    Debug.LogWarning("<ac> - AC NOT FOUND");
                    return null;
                };

        }
    }

}
