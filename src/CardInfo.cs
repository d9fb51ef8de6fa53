/*
 * Describes a card by id, with a type taken from the id's first character, a question count, and
 * optionally its participant cards given as objects or only as ids, plus a general flag. Each
 * constructor fills a different subset of these fields. Every constructor reads id[0], so an empty
 * id throws.
 */
using System.Collections.Generic;

public class CardInfo
{
    public string id;
    public string type;

    public int questionsInCard;


    public List<CardInfo> participantCards;
    public List<string> onlyIdCards;

    public bool generalCard;

    public CardInfo(string id, int opt)
    {
        this.id = id;
        // Example: the id "CAC_MOIL" gives the type "C".
        this.type = (id[0]).ToString();
        questionsInCard = opt;
    }

    public CardInfo(string id, int opt, List<CardInfo> pcs)
    {
        this.id = id;
        this.type = (id[0]).ToString();
        questionsInCard = opt;
        participantCards = pcs;
    }

    public CardInfo(string id, List<CardInfo> pcs, bool gc)
    {
        this.id         = id;
        this.type       = (id[0]).ToString();
        // Here the question count comes from the number of participant cards rather than from an
        // argument.
        questionsInCard = pcs.Count;
        participantCards= pcs;
        generalCard     = gc;
    }

    public CardInfo(string id, int opt, List<string> ids, bool gc)
    {
        this.id = id;
        this.type = (id[0]).ToString();
        questionsInCard = opt;
        onlyIdCards = ids;
        generalCard = gc;
    }
   

   
}
