/*
 * Provides the base class for pooled UI cards and the pool that hands them out. CardUI<V> shows
 * and hides itself only through its CanvasGroup's alpha, so a hidden card stays active in the
 * hierarchy. Select and SetHidden both route to Show and Hide, which subclasses may override.
 * CardUIPool<T, V> keeps active cards in a list and released cards on a stack. MakeNewCard and
 * Request reuse a stacked card before instantiating the prefab. Releasing a card hides it and
 * reparents it to the default container. MakeNewCard fills the card from a V through Set; Request
 * does not.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public abstract class CardUI<V> : MouseInteraction, ISelectable
{
    [SerializeField] protected CanvasGroup canvasGroup;

    public bool shown;
    /// <summary>
    /// Frame number of the most recent MoveThisFrame call; -1 means the card has never been moved.
    /// </summary>
    public int lastMovedFrame = -1;

    /// <summary>
    /// Looked up with GetComponentInParent on every access, so it follows reparenting. It is null
    /// when no UIMenu exists on this object or above it.
    /// </summary>
    public UIMenu _parentPage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => GetComponentInParent<UIMenu>();
    }

    /// <summary>
    /// A card reports the Entry type unless a subclass overrides this.
    /// </summary>
    public virtual ISelectable.CardType myCardType
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => ISelectable.CardType.Entry;
    }

    public abstract void Set(V info);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Show()
    {
        canvasGroup.alpha = 1f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Hide()
    {
        canvasGroup.alpha = 0f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Select(bool selected)
    {
        if (selected == true)
            Show();
        else
            Hide();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void SetHidden(bool hidden)
    {
        if (hidden)
            Hide();
        else
            Show();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual RectTransform GetRect()
    {
        // The as cast gives null when the transform is a plain Transform rather than a
        // RectTransform.
        return transform as RectTransform;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual float GetHeight()
    {
        return GetRect().rect.height;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Expand(bool expand)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MoveThisFrame()
    {
        lastMovedFrame = Time.frameCount;
    }
}

public class CardUIPool<T, V> where T : CardUI<V>
{
    public Stack<T> inactiveCards = new();
    public List<T> activeCards = new();
    public RectTransform cardContainer;
    public T cardPrefab;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CardUIPool(T prefab, RectTransform container)
    {
        cardPrefab = prefab;
        cardContainer = container;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetFromPool(out T card, V info)
    {
        card = MakeNewCard(info);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public T MakeNewCard(V card, RectTransform container = null)
    {
        T newCard;

        // A non-null container overrides cardContainer for this card only. Releasing the card
        // later moves it back to cardContainer.
        RectTransform containerFinal = cardContainer;
        if (container != null)
        {
            containerFinal = container;
        }

        if (inactiveCards.Count > 0)
        {
            newCard = inactiveCards.Pop();
            // A reused card was hidden by ClearCard, and nothing in the pool calls Show, so its
            // alpha stays 0 until the card or its caller raises it.
            newCard.transform.SetParent(containerFinal);
        }
        else
        {
            newCard = Object.Instantiate(cardPrefab, containerFinal);
        }
        // Set runs on reused cards as well as new ones, so it must overwrite all data left from
        // the card's previous use.
        newCard.Set(card);
        activeCards.Add(newCard); 
        return newCard;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public T Request()
    {
        // Works like MakeNewCard but skips Set and always uses cardContainer; the caller fills the
        // card.
        T newCard;
        if (inactiveCards.Count > 0)
        {
            newCard = inactiveCards.Pop();
            newCard.transform.SetParent(cardContainer);
        }
        else
        {
            newCard = Object.Instantiate(cardPrefab, cardContainer);
        }
        activeCards.Add(newCard);
        return newCard;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Release(T card)
    {
        // The card is hidden and pushed onto the stack whether or not it was in activeCards.
        activeCards.Remove(card);
        ClearCard(card);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HardClearCards()
    {
        // Returns each active card to the stack, then empties the list in one step.
        for (int i = activeCards.Count - 1; i >= 0; i--)
        {
            ClearCard(activeCards[i]);
        }
        activeCards.Clear();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearCard(T card)
    {
        card.Hide();
        inactiveCards.Push(card);
        card.transform.SetParent(cardContainer);
    }
}
