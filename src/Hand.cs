using System.Collections.Generic;

/// <summary>
/// Rates a set of cards as a combination. value holds the combo type first, then tie-breakers in
/// order of importance, so compareTo can compare the arrays lexicographically.
/// </summary>
public class Hand {
	private Card[] cards;
	private int DeckSize; //덱 사이즈
	public int[] value;
	public MissionType missionType;

   private List<CardObject> dclone = new List<CardObject>(); // deck.Clone

   List<CardObject> _comboCandidate = new List<CardObject>();

   public Hand(List<CardObject> d)
   {
      DeckSize = d.Count;
      this.dclone = ListExtenstions.Copy(d);

      value = new int[6];

      cards = new Card[DeckSize];

      for (int i = 0; i < DeckSize; i++) {
        // Each card is built from CardCode, which holds rank and suit.
        Card card = new Card(d[i].CardCode);  // d[i].CardCode = 카드 랭크 + 카드 슈트
        cards[i] = card;
      }

      // count holds how many cards there are of each rank; rank 0 is also copied to index 13 so
      // that it ranks highest.
      int[] count = new int[14];
      int[] pick = new int[5];

      bool flush = true;
      bool straight = false;

      int generic = 1; //가장 많이 등장하는 Rank의 카드 수

      int wing = 1; // 두번째로 많이 등장하는 Rank의 카드 수

      int genericIndex = 0;
      int wingIndex = 0;
      int pc = 0;

      for (int i = 0; i <= 13; i++) {
        count[i] = 0;
      }

      //각 카드의 랭크에 맞는 index의 count에 +1을 더해줌.
      for (int i = 0; i < DeckSize; i++) {
        count[(int)cards[i].getRank()]++;
      }

      // More than three cards are rated as a five-card hand; otherwise only single, pair and
      // triple apply.
      if(DeckSize > 3) {
        //각 카드의 슈트가 같은지 다른지 확인 - 플러쉬 확인
        for (int i = 0; i < 4; i++) {
          if (cards[i].getSuit() != cards[i + 1].getSuit()) {
            flush = false;
          }
        }

        //joker constraint

        //1이 몇개인지 count
        if (count[0] >= 1) {
          // Copies rank 0 to slot 13; the scan below starts at 13 so this rank is found before all
          // others.
          count[13] = count[0];
        }

        //generic과 wing에는 각 카드 랭크의 카운팅 값을 배열 순서순으로 내림차순 정렬한 값이 들어감.
        for (int i = 13; i >= 1; i--) {
          //아래 구문은 count가 가장 큰 값을 추출.
          //generic, genericIndex 에는 count 갯수가 가장 많고, 그 rank값이 각각 들어감.
          //그리고자 한 결과는, 같은 Rank에 카드가 몇개 포함되어있는지 추출하는 것.
          //예로, generic에는 1이 가장 많으면 1이, wing에는 2가 가장 많으면 2가 할당됨. generic = 1, wing = 2
          //genericIndex, wingIndex 에는 count 갯수가 가장 많고, 그 rank값이 각각 들어감.
          if (count[i] > generic) {
            //첫번째 루프에서는 i = 13, 즉 Ace가 할당됨. 두번째는 12....
            if (generic != 1) {
              wing = generic;
              wingIndex = genericIndex;
            }
            generic = count[i];
            genericIndex = i;
          }
          //else if는 카드 2, 2, 3, 3, 4와 같은 경우, count[2] = count[3]이므로 wing을 처리해줌.
          //현재 제일 큰 값이 3인 상태에서 count가 2인 숫자가 나오게 되면 wing에 할당됨.

          else if (count[i] > wing) {
            wing = count[i];
            wingIndex = i;
          }
        }

        // pick lists singleton ranks from high to low and is used as kickers; rank 0 counts as 13.
        if (count[0] == 1) {
          pick[pc] = 13;
          pc++;
        }
        //가장 높은 카드부터 차례로 뽑음.
        for (int i = 12; i >= 1; i--) {
          if (count[i] == 1) {
            pick[pc] = i;
            pc++;
          }
        }

        //스트레이트 확인.
        for (int i = 0; i <= (8); i++) {
          if (count[i] == 1 && count[i + 1] == 1 && count[i + 2] == 1 && count[i + 3] == 1 && count[i + 4] == 1) {
            straight = true; // 스트레이트인 경우
            break;
          }
        }

        // Ranks 9 to 12 together with rank 0 also count as a straight.
        if (count[(9)] == 1 && count[(10)] == 1 && count[(11)] == 1 && count[(12)] == 1 && count[0] == 1) {
          straight = true; // 스페셜 스트레이트인 경우 10, J, Q, K, ALL
        }
        

        for (int i = 0; i <= 5; i++) {
          value[i] = 0;
        }

        // 콤보 밸류의 0위치에 콤보의 종류에 따른 값을 넣어줌. 예를 들어 싱글인 경우 1이다.
        
        if (generic == 1) {
          value[0] = 1;
          value[1] = pick[0];
          int temp = 0;
          // Index 13 stands for rank 0, so it goes back to 0 before the suit lookup by real rank.
          if (pick[0] == 13) {
            temp = 0;
          } else {
            temp = pick[0];
          }

          value[2] = getSuit(temp);

          for (int i = 0; i < cards.Length; i++) {
            if (cards[i].getRank() == pick[0]) {
              CardObject de = getCardObject(cards[i]);
              _comboCandidate.Add(de);
            }
            else if(cards[i].getRank() == 0)
            {
              CardObject de = getCardObject(cards[i]);
              _comboCandidate.Add(de);
            }
          }
        }

        // 페어
        if (generic == 2 && wing == 1) {
          value[0] = 2;
          value[1] = genericIndex;
          if (genericIndex == 13) {
            genericIndex = 0;
          }
          value[2] = getSuit(genericIndex);

          for (int i = 0; i < cards.Length; i++) {
            if (cards[i].getRank() == genericIndex) {
              CardObject de = getCardObject(cards[i]);
              _comboCandidate.Add(de);
            }
          }
        }

        // 투페어
        if (generic == 2 && wing == 2) {
          missionType = MissionType.TwoPair;
          value[0] = 3;
          // 높은 카드를 [1]에 넣어줌
          value[1] = genericIndex > wingIndex ? genericIndex : wingIndex;
          value[2] = genericIndex < wingIndex ? genericIndex : wingIndex;
          if (genericIndex == 13) {
            genericIndex = 0;
          }
          value[3] = getSuit(genericIndex);
          if (wingIndex == 13) {
            wingIndex = 0;
          }

          for (int i = 0; i < cards.Length; i++) {
            if (cards[i].getRank() == genericIndex) {
              CardObject de = getCardObject(cards[i]);
              _comboCandidate.Add(de);
            }
            if (cards[i].getRank() == wingIndex) {
              CardObject ce = getCardObject(cards[i]);
              _comboCandidate.Add(ce);
            }
          }
        }

        // 트리플
        if (generic == 3 && wing != 2) {
          missionType = MissionType.Triple;
          value[0] = 4;
          value[1] = genericIndex;
          value[2] = pick[0];
          value[3] = pick[1];
          if (genericIndex == 13) {
            genericIndex = 0;
          }

          for (int i = 0; i < cards.Length; i++) {
            if (cards[i].getRank() == genericIndex) {
              CardObject co = getCardObject(cards[i]);
              _comboCandidate.Add(co);
            }
          }
        }

        // 스트레이트
        if (straight == true && flush == false) {
          missionType = MissionType.Straight;
          value[0] = 5; // 밸류의 첫 번째로 콤보 타입을 지정해줌
          value[1] = pick[0]; // 이번에 비교할 카드 값

          // 스트레이트 중 이전에 @10, @J, @Q, @K, @A를 플레이했을 때 자신의 엑 또는 10, J, Q, K 나온 것에 따른, 누가 이길지를 판별하기 위한 처리
          if (pick[0] == 13) {
            value[2] = pick[1];
            value[3] = getSuit(pick[0]);
          }
          else {
            value[2] = getSuit(pick[0]);
          }

          // Straights, flushes and straight flushes use every card as the combo.
          _comboCandidate = dclone;
        }

        // 플러쉬
        if (flush == true && straight == false) {
          missionType = MissionType.Flush;
          value[0] = 6;
          value[1] = cards[0].getSuit();
          value[2] = pick[0];
          value[3] = pick[1];
          value[4] = pick[2];
          value[5] = pick[3];

          _comboCandidate = dclone;
        }

        // 풀하우스
        if (generic == 3 && wing == 2) {
          missionType = MissionType.FullHouse;
          value[0] = 7;
          value[1] = genericIndex;
          value[2] = wingIndex;
          if (genericIndex == 13) {
            genericIndex = 0;
          }
          if (wingIndex == 13) {
            wingIndex = 0;
          }
          for (int i = 0; i < cards.Length; i++) {
            if (cards[i].getRank() == genericIndex) {
              CardObject de = getCardObject(cards[i]);
              _comboCandidate.Add(de);
            }
            if (cards[i].getRank() == wingIndex) {
              CardObject ce = getCardObject(cards[i]);
              _comboCandidate.Add(ce);
            }
          }
        }

        // 포카드
        if (generic == 4) {
          value[0] = 8;
          value[1] = genericIndex;
          value[2] = pick[0];

          if (genericIndex == 13) {
            genericIndex = 0;
          }
          for (int i = 0; i < cards.Length; i++) {
            if (cards[i].getRank() == genericIndex) {
              CardObject de = getCardObject(cards[i]);
              _comboCandidate.Add(de);
            }
          }
        }

        // 스트레이트 플러쉬
        if (straight == true && flush == true)
        {

            // With ranks 13 and 12 both present, the hand is rated 10, above every ordinary
            // straight flush.
            if (count[13] == 1 && count[12] == 1)
            {
                value[0] = 10;
                value[1] = getSuit(pick[0]);
            }
            else {
                value[0] = 9;
                value[1] = pick[0];
                value[2] = getSuit(pick[0]);
            }
            
            _comboCandidate = dclone;
        }
      } else {

        // With fewer than four cards flush and straight are never possible.
        flush = false;

        //joker constraint

        //1이 몇개인지 count
        if (count[0] >= 1) {
          count[13] = count[0];
        }

        //generic과 wing에는 각 카드 랭크의 카운팅 값을 배열 순서순으로 내림차순 정렬한 값이 들어감.
        for (int i = 13; i >= 1; i--) {
          //아래 구문은 count가 가장 큰 값을 추출.
          //generic, genericIndex 에는 count 갯수가 가장 많고, 그 rank값이 각각 들어감.
          //그리고자 한 결과는, 같은 Rank에 카드가 몇개 포함되어있는지 추출하는 것.
          //예로, generic에는 1이 가장 많으면 1이, wing에는 2가 가장 많으면 2가 할당됨. generic = 1, wing = 2
          //genericIndex, wingIndex 에는 count 갯수가 가장 많고, 그 rank값이 각각 들어감.
          if (count[i] > generic) {
            //첫번째 루프에서는 i = 13, 즉 Ace가 할당됨. 두번째는 12....
            if (generic != 1) {
              wing = generic;
              wingIndex = genericIndex;
            }
            generic = count[i];
            genericIndex = i;
          }

          else if (count[i] > wing) {
            wing = count[i];
            wingIndex = i;
          }
        }

        if (count[0] == 1) {
          pick[pc] = 13;
          pc++;
        }
        //가장 높은 카드부터 차례로 뽑음.
        for (int i = 12; i >= 1; i--) {
          if (count[i] == 1) {
            pick[pc] = i;
            pc++;
          }
        }

        // 싱글
        if (generic == 1) {
          value[0] = 1;
          value[1] = pick[0];
          int temp = 0;
          if (pick[0] == 13) {
            temp = 0;
          } else {
            temp = pick[0];
          }

          value[2] = getSuit(temp);

          for (int i = 0; i < cards.Length; i++) {
            if (cards[i].getRank() == pick[0]) {
              CardObject de = getCardObject(cards[i]);
              _comboCandidate.Add(de);
            }
            else if(cards[i].getRank() == 0)
            {
              CardObject de = getCardObject(cards[i]);
              _comboCandidate.Add(de);
            }
          }
        }

        // 페어
        if (generic == 2 && wing == 1) {
          missionType = MissionType.Pair;
          value[0] = 2;
          value[1] = genericIndex;
          if (genericIndex == 13) {
            genericIndex = 0;
          }
          value[2] = getSuit(genericIndex);

          // Counts are kept on the real rank index (ace 0, jack 10, queen 11, king 12), so a pair of
          // index 13 is compared after it is reset to 0.
          int jackCount = 0;
          int queenCount = 0;
          int kingCount = 0;
          int aceCount = 0;

          for (int i = 0; i < cards.Length; i++) {
            if (cards[i].getRank() == genericIndex) {
                if(cards[i].getRank() == 10)
                {
                    jackCount++;
                }
                else if (cards[i].getRank() == 11)
                {
                    queenCount++;
                }
                else if (cards[i].getRank() == 12)
                {
                    kingCount++;
                }
                else if (cards[i].getRank() == 0)
                {
                    aceCount++;
                }
                CardObject de = getCardObject(cards[i]);
              _comboCandidate.Add(de);
            }
          }

          if(jackCount >= 2)
          {
            missionType = MissionType.PairJack;
          }
          else if (queenCount >= 2)
          {
            missionType = MissionType.PairQueen;
          }
          else if (kingCount >= 2)
          {
            missionType = MissionType.PairKing;
          }
          else if (aceCount >= 2)
          {
            missionType = MissionType.PairAce;
          }
        }

        // 트리플
        if (generic == 3 && wing != 2) {
          missionType = MissionType.Triple;
          value[0] = 4;
          value[1] = genericIndex;
          value[2] = pick[0];
          value[3] = pick[1];
          if (genericIndex == 13) {
            genericIndex = 0;
          }

          for (int i = 0; i < cards.Length; i++) {
            if (cards[i].getRank() == genericIndex) {
              CardObject co = getCardObject(cards[i]);
              _comboCandidate.Add(co);
            }
          }
        }
      }  
		}

   /// <summary>
   /// Returns only the combo type.
   /// </summary>
   private int retHouse() {
      return value[0];
   }

  /// <summary>
  /// Finds the CardObject whose CardCode matches the card's string form; returns null if there is
  /// none.
  /// </summary>
  private CardObject getCardObject(Card c)
  {
    for(int i = 0; i < dclone.Count; ++i)
    {
      if (c.toString().Equals(dclone[i].CardCode)) {
        return dclone[i];
      }
    }
    

    return null;
	}
   // compare An instance Hand to another Hand
   // @param Hand that
   // @return int
   // @return 1 if this Hand is better than that
   // @return 0 if this is even with that
   // @return -1 if this is weaker than that
   public int compareTo(Hand that) {

      for (int i = 0; i < 6; i++) {
         if (this.value[i] > that.value[i]) {
            return 1;
         }
         if (this.value[i] < that.value[i]) {
            return -1;
         }
      }
      return 0;
   }


   public string display() {
      return CapsaUtilities.GetComboName(value[0]);
   }

   public List<CardObject> candidate() {
      return _comboCandidate;
   }

   /// <summary>
   /// Sorts a copy with Card.CardSort and returns the suit of the last card of that rank in sorted
   /// order, or 0 if the rank is not held.
   /// </summary>
   private int getSuit(int rank) {
      // Index 13 (see pick) stands for rank 0.
      if (rank == 13) {
        rank = 0;
      }

      Card[] orderCard = (Card[])cards.Clone();
      System.Array.Sort(orderCard, Card.CardSort());

      short suitType = 0;

      for (int i = 0; i < orderCard.Length; i++) {
        if (orderCard[i].getRank() == rank) {
           suitType = orderCard[i].getSuit();
        }
      }

      return suitType;
   }
}
