/*
 * Shows queued panels one at a time. Enqueue starts ProcessQueue only when none is running. The
 * coroutine shows the head panel, waits while its transition reports both AutoShow and MenuShow,
 * and only then dequeues it. Back opens the pause menu only during play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameMenu : Menu
{
	private bool m_isProcessingQueue;
	
	private Queue<QueueablePanel> m_queue = new Queue<QueueablePanel>();
	
	public Queue<QueueablePanel> Queue { get { return m_queue; } }

	public override bool OnBack()
	{
		MenuManager menuManager = MenuManager.Instance;
		
		if (SkiGameManager.Instance.CurrentState == SkiGameManager.State.Playing)
		{
			return menuManager.Push(SkiGameManager.Instance.pauseMenu);
		}
		else
		{
			return false;
		}
	}
	
	public void Enqueue(QueueablePanel a_panel)
	{
		m_queue.Enqueue(a_panel);
		
		if(!m_isProcessingQueue)
		{
			StartCoroutine(ProcessQueue());
		}
	}
	
	IEnumerator ProcessQueue()
	{
		m_isProcessingQueue = true;
		
		while(m_queue.Count > 0)
		{
			QueueablePanel currentPanel = m_queue.Peek();
			
			currentPanel.Show();
			
			while(currentPanel.transition.AutoShow && currentPanel.transition.MenuShow)
			{
				yield return null;
			}
			
			m_queue.Dequeue();
		}

		m_isProcessingQueue = false;
	}
}
