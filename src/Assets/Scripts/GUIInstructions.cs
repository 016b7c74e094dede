/*
 * Shows the rules and controls for several cue games, in the selected language, inside a centred
 * text box that scrolls. Start fills one text per language index and measures how tall each text
 * is when laid out 950 GUI units wide. Those heights later set the height of the scroll content
 * and cap touch scrolling. On mobile, Update turns vertical finger drags into a clamped scroll
 * offset. On each call, OnGUI picks the text for GUISettingss.defaultLanguage, scales the GUI for
 * narrow or mobile screens and draws the text. Unity runs Start before the first Update and OnGUI,
 * which both index the arrays Start builds.
 */
using Boo.Lang;
using System;
using ArabicSupport;
using System.Security;
using System.Security.Cryptography;
using UnityEngine;
/// <summary>
/// The public fields below (CustomTextBox, skinrest, hindi) are values Unity serializes with the
/// component, so they come from the scene or prefab rather than from code in this class.
/// </summary>
[Serializable]
public class GUIInstructions : MonoBehaviour
{
	/// <summary>
	/// Scroll offset of the view, in GUI units. OnGUI passes it to GUI.BeginScrollView and stores
	/// the value that comes back, so scrollbar and wheel changes carry over from one call to the
	/// next. On mobile, Update overwrites its y with textscroll every frame before OnGUI draws.
	/// </summary>
	private Vector2 scrollViewVector;

	/// <summary>
	/// Style used both to measure each text in Start and to draw the label in OnGUI. Measuring and
	/// drawing with the same style keeps the stored heights in line with the drawn text. OnGUI
	/// changes its alignment, and a GUIStyle is a reference type, so that change stays on the style
	/// object between calls.
	/// </summary>
	public GUIStyle CustomTextBox;

	/// <summary>
	/// Text drawn in the current OnGUI call; it is reassigned from translations at the start of
	/// each call.
	/// </summary>
	private string instructions;

	/// <summary>
	/// One instruction text per language index. This is the same index used by
	/// GUISettingss.defaultLanguage, and the array length comes from LanguageManager.langNames.
	/// </summary>
	private string[] translations;

	/// <summary>
	/// Skin set as GUI.skin before the scroll view, so the scrollbars and anything drawn without
	/// its own style use it. The label passes CustomTextBox explicitly, so the label does not take
	/// its look from this skin.
	/// </summary>
	public GUISkin skinrest;

	/// <summary>
	/// Height of each translation once laid out 950 units wide, truncated to an int. It is parallel
	/// to translations. It serves as the height of the scroll content and as the upper limit for
	/// textscroll.
	/// </summary>
	private int[] textheight;

	/// <summary>
	/// Height of the drawing area in GUI units after any scaling; recomputed at the top of each
	/// OnGUI call and used only to centre the scroll view vertically.
	/// </summary>
	private float maxheight;

	/// <summary>
	/// Width of the drawing area in GUI units after any scaling; recomputed at the top of each
	/// OnGUI call and used only to centre the scroll view horizontally.
	/// </summary>
	private float maxwidth;

	/// <summary>
	/// Vertical scroll offset built up from touch drags. It starts at 0 and is clamped after each
	/// moved touch to between 0 and the current language's text height. It only changes when
	/// PlayIntroSound.isMobile is true.
	/// </summary>
	private float textscroll;

	private bool mobile;

	public TextAsset hindi;

	/// <summary>
	/// Unity creates MonoBehaviours itself, so the constructor only gives a plain field its
	/// starting value. Anything that needs the engine is left to Start, Update and OnGUI.
	/// </summary>
	public GUIInstructions()
	{
		// A zero offset means the view first opens scrolled to the top-left of the content.
		scrollViewVector = Vector2.zero;
	}

	/// <summary>
	/// Builds the per-language texts and measures their heights once, so the long texts are not
	/// re-measured on each GUI event. Both Update and OnGUI rely on the two arrays created here.
	/// </summary>
	public virtual void Start()
	{
		// The literal assignments below write indices 0 through 11, so LanguageManager.langNames
		// must have at least twelve entries for them to fit.
		translations = new string[LanguageManager.langNames.Length];
		// Same length as translations, so the loop below can use one index k for both arrays. It
		// also lets any language index that is valid for translations read a height.
		textheight = new int[LanguageManager.langNames.Length];
		// English
		translations[0] = @"To shoot, drag away from the white ball (cue ball) and release the mouse. You will see a line that indicates the direction and strength of your shot. If necessary, you may move the cursor off the window to get enough strength. To shoot with spin (or English) use the sample ball at the bottom of the window. The red dot represents the point of impact on the cue ball when looking from the shooter's perspective. Drag the red dot within the sample ball before each shot, or use the the arrow keys with the control key. When the sample ball is yellow you are shooting with Masse spin, which means that point of impact is now from the top perspective. You can also use the following commands with your keyboard:

Arrow Keys: Rotate the camera
""L"" Line: Toggles the shot line width
Esc key: Cancels the current shot
Spacebar: Stops the balls on practice mode
""M"" Masse: Top perspective for masse shots
""B"" Back: Rewinds the game one shot on practice mode
""N"" Numbers: Rotate the balls to show their numbers
""C"" Camera: Toggles the camera target

Nine-Ball is played by shooting the cue ball and hitting the numbered balls in order until the number 9 ball is pocketed. A legal shot occurs when the first ball hit is the lowest on the table. If a player pockets any ball on a legal shot except the 9, he remains at the table for another shot, and continues until no ball is pocketed on a legal shot (miss), committing a foul (pocketing the white ball), or winning the game by pocketing the 9-ball. After a miss, the incoming player must shoot from the position left by the previous player, but after any foul the incoming player starts with the cue ball in hand to place it anywhere on the table.

Eight-Ball is played by shooting the cue ball and hitting the numbered balls. During the game, each player is assigned a group of 7 balls, either solids (under 8) or stripes (over 8). When a player pockets all his/her balls, he or she is entitled to pocket the number 8 ball, but before that last shot, the player has to call the pocket. A legal shot occurs when the first ball hit, is one of the player's own group. If a player pockets at least one ball from his/her group on a legal shot, he or she remains at the table for another shot. If no group ball is pocketed the incoming player must shoot from the position left by the previous player. After a non-legal shot (foul) the incoming player may start with the cue ball in-hand to place anywhere on the table.

Three balls Billiards, French Billiards or Carom Billiards. The goal of the game is to shoot one ball (white or yellow) and hit the other two balls with it in a single shot, this is called ""carambola"" in spanish. In a multiplayer game, you keep shooting as long as you make a carambola, and the winner is the one with the most carambolas accumulated.

Straight Pool is a nomination game. The player must nominate a ball and a pocket before shooting. The player is awarded one point for every correctly nominated and pocketed ball on a legal stroke, and is allowed to continue a turn until failure to pocket a nominated ball or a foul is committed. After pocketing the last remaining ball on the table, all 15 pocketed balls are racked as before and the same player continues the run. The player who scores the predetermined point total for a game prior to the opponent, wins the game.

The aim of Snooker is to pocket the balls legally according to the rules and to score a greater number of points than the opponent. Each player has to play at a red ball first, and if pocketed (or another red ball), then at a non-red ball (colored), if successful, at a red ball, and so on. A legally pocketed red ball is worth 1 score point, and each colored ball has a different value: yellow-2, green-3, brown-4, blue-5, pink-6, black-7. If there are no more red balls on the table then the colored ball with the lowest value has to be hit first.";

		// French
		translations[1] = @"Pour tirer cliquez, glisser loin de la bille blanche (bille de choc) et relâchez la souris. Vous verrez une ligne qui indique la direction et la force de votre coup. Si nécessaire, vous pouvez déplacer le curseur hors de de la fenêtre pour obtenir plus de force. Pour tirer en tournoyant (spin) utiliser la bille de l'échantillon au bas de la fenêtre. Le point rouge représente le point d'impact sur la boule quand on regarde depuis le point de vue du tireur. Faites glisser le point rouge sur la boule de l'échantillon avant chaque coup  ou utilisez les touches fléchées avec la touche de contrôle. Lorsque la bille de l'échantillon est jaune, vous êtes en mode tir avec un spin Masse, ce qui signifie que le point d'impact est maintenant en position vue d’en haut. Vous pouvez également utiliser les commandes suivantes avec votre clavier:

Touches fléchées: faire pivoter la caméra
""L"" Ligne: Bascule la largeur de ligne de tir
ESC: Annule le tir actuel
Espace: Arrête les billes en mode practice""M"" Masse: vue d’en haut pour les tirs de masse
""B"" Retour: Rembobine le jeu d’un tir en mode entrainement
""N"" Nombre: Tournez les boules pour montrer leurs numéros
""C"" Appareil photo: Bascule la cible de la caméra

Neuf-billes se joue en tirant sur la bille blanche et  en visant  les billes numérotées dans l'ordre jusqu'à empocher la boule numéro 9. Un tir valide se produit lorsque la première balle  frappée est la plus basse sur la table. Si un joueur empoche une boule sur un coup légal, sauf les 9, il reste à la table pour un autre coup  et se poursuit jusqu'à ce qu'il n' est rien  remporté sur un coup  (miss), commet une faute (empochant la boule blanche), ou  gagne la partie en empochant la bille 9. Après un échec, le joueur entrant doit tirer de la position laissée par le joueur précédent, mais après une faute le joueur entrant commence avec la bille blanche en main pour la placer n'importe où sur la table.

Huit-billes se joue en tirant  sur la boule blanche pour frapper les billes numérotées. Pendant le jeu, chaque joueur se voit attribuer un groupe de 7 billes, soit fixes (moins de 8) ou des bandes (plus de 8). Quand un joueur empoche toute sa / ses billes, il ou elle est en droit d’empocher la bille numéro 9, mais avant cela, au dernier coup, le joueur doit annoncer dans quelle poche il va la placer. Un coup valide se produit lorsque la première balle frappée fait partie du  groupe du joueur. Si un joueur empoche au moins une bille de son groupe sur un coup valide, il ou elle reste à la table pour un autre coup de feu. Si aucune bille du groupe n’est empochée le joueur entrant doit tirer dans la position laissée par le joueur précédent. Après un tir non validé (faute), le joueur entrant peut commencer avec la bille blanche dans la main pour la placer n'importe où sur la table.

Trois billes de billard, le billard français ou billard carambole. Le but du jeu est de tirer une bille (blanche ou jaune) et appuyez sur les deux autres boules avec elle en un seul coup, c'est ce qu'on appelle «Carambole» en espagnol. Dans un jeu multi-joueurs, vous continuer à visionner aussi longtemps que vous faites une carambole et le gagnant est celui avec le plus de caramboles accumulées.

Straight Pool est un jeu de mise en candidature. Le joueur doit nommer une bille et une poche (trou) avant le tir. Le joueur est attribué un point pour chaque bille correctement nommée et empochée lors d'un tir valide et est autorisé à continuer un tour jusqu'à défaut d'empocher une bille nommée ou si une faute est commise. Après avoir empoché la dernière bille restée sur la table, tous les 15 boules empochées sont replacés comme avant et le même joueur continue la course. Le joueur qui marque le total de points prédéterminés pour un jeu avant son adversaire, gagne la partie.

Le but du Snooker est de faire entrer les billes  selon les règles et de marquer un plus grand nombre de points que son adversaire. Chaque joueur doit jouer une boule rouge en premier  et si rentrée (ou une autre boule rouge), ensuite une boule non-rouge (de couleur), en cas de succès une boule rouge et ainsi de suite. Une boule rouge rentrée dans les règles marque 1 point et chaque boule de couleur a une valeur différente: jaune-2, vert-3, brun-4, bleu-5, rose-6, noir-7. S'il n'y a pas plus de boules rouges sur la table alors la boule de couleur avec la valeur la plus basse doit être frappée en premier.";
		
		// Deutsch
		translations[2] = @"Um zu stoßen, ziehen Sie die Maus von der weißen Kugel (Spielkugel) weg und lassen die Maustaste los. Sie werden eine Linie sehen, die die Richtung und Stärke Ihres Stoßes anzeigt. Falls erforderlich können Sie den Mauszeiger aus dem Fenster heraus verschieben, um genügend Stärke zu erhalten. Um mit Spin zu spielen (oder englisch) verwenden Sie die Probekugel im unteren Bereich des Fensters. Von der Perspektive des Spielers aus gesehen, stellt der rote Punkt den Auftreffpunkt auf der weißen Kugel dar. Ziehen Sie vor jedem Stoß den roten Punkt in die Probekugel, oder verwenden Sie die Pfeiltasten mit der „ctrl“ Steuerungstaste. Wenn die Probekugel gelb ist, stoßen Sie mit Massen Spin, was bedeutet, dass die Perspektive vom Auftreffpunkt nun als Draufsicht gesehen wird. Sie können auch die folgenden Befehle mit der Tastatur gebrauchen:

Pfeiltasten: Die Kamera wird gedreht
""L"" Linie: Schaltet die Schusslinienbreite um
Esc-Taste: Löscht den aktuellen Stoß
Leertaste: Stoppt die Kugeln im Übungsmodus
""M"" Masse: Draufsicht-Perspektive für Massenstöße
""B"" Zurück: “Spult” das Spiel im Übungsmodus um einen Stoß zurück
""N"" Nummmern: Rotiert die Kugeln, um deren Nummern zu zeigen
""C"" Kamera: Schaltet das Zielobjekt der Kamera um

Neun-Ball wird durch das Stoßen der weißen Kugel gespielt, wobei die nummerierten Kugeln in der richtigen Reihenfolge getroffen werden müssen, bis die Kugel mit der Nummer 9 versenkt wird. Ein korrekter Stoß tritt auf, wenn die zuerst getroffene Kugel diejenige mit der niedrigsten Nummer auf dem Tisch ist. Wenn ein Spieler irgendeine Kugel, mit Ausnahme der 9, mit einem korrekten Stoß versenkt hat, kann er für einen weiteren Stoß am Tisch bleiben, und fortfahren, bis keine Kugel mit einem korrektem Stoß (Fehlstoß) versenkt wird, ein Foul begangen wird (das Versenken der weißen Kugel) oder das Spiel durch das Versenken der Kugel mit der Nummer 9 gewonnen wird. Nach einem Fehlstoß müssen die nächsten Spieler aus der Position auf der linken Seite des vorherigen Spielers stoßen, aber nach einem Foul beginnt der nächste Spieler mit der Spielkugel in der Hand und kann sie an jeder beliebigen Stelle auf dem Tisch platzieren.

Acht-Ball wird durch das Stoßen der Spielkugel und das Treffen der nummerierten Kugeln gespielt. Während des Spiels erhält jeder Spieler eine Gruppe von 7 Kugeln zugeordnet, entweder einfarbig (unter 8) oder gestreift (über 8). Wenn ein Spieler alle seine/ihre Bälle versenkt, dann darf er bzw. sie die Kugel mit der Nummer 8 versenken, aber vor diesem letzten Stoß, muss der Spieler die Tasche nennen. Ein korrekter Stoß tritt auf, wenn die erste getroffene Kugel, eine Kugel aus der eigenen Gruppe des Spielers ist. Wenn ein Spieler/eine Spielerin mindestens eine Kugel von seiner/ihrer Gruppe mit einem korrekten Stoß versenkt, bleibt er bzw. sie für einen weiteren Stoß am Tisch. Wenn keine Kugel der Gruppe versenkt wird, muss der nächste Spieler von der Position links vom vorherigen Spieler aus stoßen. Nach einem unzulässigen Stoß (Foul) kann der nächste Spieler mit der Spielkugel in der Hand beginnen, die an einer beliebigen Stelle auf dem Tisch platziert werden kann.

Drei Kugeln Billard, Französisch Billard oder Karambol Billard. Das Ziel des Spiels ist es, eine Kugel (weiß oder gelb) zu stoßen und mit einem einzigen Stoß die beiden anderen Kugeln zu treffen; dies wird auf spanisch als Carambola bezeichnet. In einem Multiplayer-Spiel können Sie so lange stoßen, bis Sie eine Carambola machen, und der Gewinner ist derjenige mit den meist gemachten Karambolen.

Straight ist ein Ansagespiel. Der Spieler muss einen Ball und eine Tasche vor der Aufnahme ansagen. Dem Spieler wird für jede durch einen korrekten Stoß richtig angesagte und versenkte Kugel einen Punkt vergeben und er darf weiterspielen, bis er einen nominierten Ball nicht versenkt oder ein Foul begangen wird. Nachdem die letzte auf dem Tisch verbliebene Kugel versenkt worden ist, werden alle 15 versenkten Kugeln wie vorher im Rack aufgebaut und der gleiche Spieler darf weiterspielen. Der Spieler, der die vorgegebene Punktzahl ein Spiel vor dem Gegner erreicht, gewinnt.

Das Ziel des Snookers ist es, die Kugeln korrekt und den Regeln entsprechend zu versenken, und mehr Punkte, als der Gegner, zu erzielen. Jeder Spieler muss zuerst mit einer roten Kugel spielen, und wenn diese (oder eine andere rote Kugel) versenkt worden ist, dann mit einer nicht roten Kugel (farbig), wenn sie erfolgreich versenkt worden ist, dann wieder mit einer roten Kugel, und so weiter. Eine korrekt versenkte rote Kugel ist 1 Punkt wert und jede farbige Kugel hat einen unterschiedlichen Wert: gelb-2, grün-3, braun-4, blau-5, pink-6, schwarz-7. Wenn es keine roten Kugeln mehr auf dem Tisch gibt, dann muss zuerst die Kugel mit dem niedrigsten Wert getroffen werden.";

		// Italian
		translations[3] = @"åPer tirare, tenere premuto il mouse e allontanarsi dalla palla bianca, poi rilasciare il pulsante del mouse. Vedrai una linea che indica la direzione e la potenza del tiro. Se necessario, potrai muovere il cursore oltre la finestra per aumentare la potenza. Per applicare un effetto al tiro, utilizzare la palla visibile nella parte bassa della finestra. Il punto nero rappresenta il punto d'impatto sulla palla bianca guardando dalla prospettiva del tiratore. Trascina il punto rosso nella palla prima di ogni tiro o usa le frecce con il tasto control. Quando la palla d'esempio è gialla si sta tirando con effetto, quindi il punto d'impatto sarà ora dalla prospettiva superiore. Puoi anche usare i seguenti comandi con la tua tastiera:

Frecce: Ruotare la telecamera
""L"" Linea: Attiva la linea di tiro
Esc: Cancella il tiro
Barra spaziatrice:Ferma la palla in modalità allenamento
""M"" Masse: Prospettiva dall'alto per tiri ad effetto
""B"" Back: Fa tornare la partita indietro di un tiro in modalità allenamento
""N"" Numeri: Ruota le palle per mostrare i numeri
""C"" Camera: Attiva l'obiettivo della telecamera

Per vincere a Nine-Ball bisogna colpire la palla bianca e imbucare tutte le palle in ordine fino alla numero nove. Un tiro è considerato valido se la prima palla colpita è quella con il numero più basso. Se un giocatore imbucherà qualsiasi palla con un tiro valido, ad eccezione della palla numero nove, rimarrà al tavolo per fare un altro tiro, e continuerà finchè nessuna palla sarà imbucata con un tiro valido, o manderà in buca la palla bianca, oppure vincerà la partita. Dopo un tiro sbagliato, il nuovo giocatore dovrà effettuare il tiro dalla posizione lasciata dal giocatore precedente, ma se la palla bianca finirà in buca allora il nuovo giocatore potrà piazzarla in qualsiasi punto del tavolo.

Eight-Ball si gioca tirando colpendo la palla bianca e poi quelle numerate. Durante la partita a ogni giocatore è assegnato un gruppo di 7 palle, piene (con numeri fino a 8) o rigate (superiori a 8). Quando un giocatore ha infilato in buca tutte le sue palle, potrà fare un tentativo di imbucare la palla numero 8, ma prima del tiro dovrà dichiarare in quale buca la palla finirà il proprio percorso. Un tiro valido è quando il giocatore colpisce per prima una delle palle del suo gruppo. Se un giocatore infila in buca almeno una palla del suo gruppo con un tiro valido, rimarrà al tavolo per un altro tiro. Se non viene imbucata nessuna palla, allora il nuovo giocatore inizierà il suo turno dalla posizione lasciata dal giocatore precedente. Dopo un tiro non valido il nuovo giocatore inizierà con la palla bianca in mano, e potrà piazzarla in qualsiasi posizione del tavolo.

Three balls Billiards, French Billiards o Carom Billiards. Lo scopo del gioco è colpire una palla (bianca o gialla) e colpire le altre due con un singolo tiro, facendo una Carambola. In una partita multigiocatore potrai continuare a giocare finchè non smetterai di fare carambole, e il vincitore sarà il giocatore che avrà accumulato più carambole.

Straight Pool è un gioco di nomine. Il giocatore deve nominare una palla e una buca prima di tirare. Il giocatore avrà un punto per ogni palla correttamente nominata e imbucata con un tiro valido, e gli è permesso di continuare a giocare finchè non smetterà di azzeccare le palle e le buche o commetterà un fallo. Dopo aver imbucato l'ultima palla, tutte le 15 palle saranno rimesse in gioco e lo stesso giocatore ricomincierà. Il giocatore che raggiungerà per primo il numero di punti stabilito vincerà la partita.

Lo scopo di Snooker è di imbucare le palle secondo le regole del gioco e fare più punti dell'avversario.  Ogni giocatore deve giocare una palla rossa prima, e se imbucata una non rossa, poi, nel caso, ancora una rossa, e così via. Una palla rossa in buca varrà 1 punto, e ogni palla colorata ha un valore diverso: giallo-2, verde-3, marrone-4, blu-5, rosa-6, nero-7. Se non ci sono più palle rosse sul tavolo, si dovrà colpire per prima la palla con il valore inferiore.";

		// Portuguese
		translations[4] = @"Para atirar, arraste para longe a bola branca (bola mestra) e solte o rato. Você verá uma linha que indica a direcção e a força da sua tacada. Se necessário, você pode mover o cursor fora da janela para obter força suficiente. Para atirar com rotação use a bola de amostra na parte inferior da janela. O ponto vermelho representa a área de impacto na bola branca quando se olha a partir da perspectiva do jogador que atira a bola. Arraste o ponto vermelho dentro da bola de amostra antes de cada tacada, ou use as teclas das setas em conjunto com a tecla CTRL. Quando a bola de amostra é amarela isso significa que vai atirar com efeitos (rotação de Massa), o que significa que o ponto de impacto está agora na parte superior. Você também pode usar os seguintes comandos com o seu teclado:

Teclas de Seta: Roda a câmara
""L"" Linha: Alterna a largura da linha da tacada
Tecla Esc: Cancela o tiro actual
Barra de espaço: Pára as bolas no modo de prática
""M"" Massa: Perspectiva superior para tacadas com efeitos (em massa)
""B"" Retroceder: Retrocede uma jogada no modo de prática
""N"" Números: Gira as bolas para mostrar os seus números
""C"" Câmara: Alterna o alvo da câmara

O Bola 9 é jogado com a bola branca, e depois acertando por ordem as bolas numeradas até enfiar a bola com o número 9. Uma tacada legal ocorre quando a primeira bola a ser atingida é a mais baixa da mesa. Se um jogador embolsar qualquer bola (excepto a 9) numa tacada legal, ele permanece em jogo para dar mais outra tacada e continua até: falhar embolsar uma bola numa tacada legal (miss), cometer uma falta (enfiar a bola branca) ou ganhar o jogo embolsando a bola 9. Se o jogador falhar embolsar uma bola, o jogador seguinte deve mandar a tacada a partir da posição do jogador anterior, mas se o jogador fez uma falta, então o jogador seguinte pode começar a jogar com a bola branca em qualquer sítio na mesa.

O Bola 8 é jogado arremessando a bola branca, e depois acertando nas bolas numeradas. Durante o jogo, é atribuído um grupo de 7 bolas a cada jogador, lisas (até ao 8) ou listadas (acima do 8). Quando um jogador mete todas as suas bolas, ele ou ela tem direito a embolsar a bola número 8, mas antes dessa última tacada, o jogador tem que chamar a bolsa. Uma tacada legal ocorre sempre que a primeira bola batida pertença ao grupo do jogador. Se um jogador embolsar pelo menos uma bola do seu grupo, mantém a sua vez e pode jogar outra tacada. Se não enfiar nenhuma bola do seu grupo, o jogador seguinte deve jogar a partir da posição deixada pelo jogador anterior. Depois de uma tacada ilegal (falta) o jogador seguinte pode começar a jogar com a bola branca em qualquer sítio na mesa.

O Bilhar de três bolas, o Bilhar Francês ou Bilhar Carom. O objectivo do jogo é atirar uma bola (branca ou amarela) e atingir as outras duas bolas com uma única tacada; a isto chama-se Carambola em espanhol. Num jogo com múltiplos jogadores, você continua a jogar enquanto fizer carambolas e ganha o jogador que acumular mais carambolas.

O Straight Pool é um jogo de nomeação. O jogador deve nomear uma bola e um buraco antes de dar a sua tacada. O jogador ganha um ponto por cada bola correctamente nomeada e embolsada numa jogada legal, e mantém a vez até falhar embolsar uma bola nomeada ou até cometer uma falta. Depois de embolsar a última bola existente na mesa, todas as 15 bolas embolsadas são acumuladas como anteriormente e o jogador continua a jogar. Aquele que marcar o total de pontos pré-determinados para um jogo antes do adversário, ganha o jogo.

O objectivo do Snooker é embolsar legalmente todas as bolas nos buracos (bolsas), de acordo com as regras e obter mais pontos que o adversário. Cada jogador tem que jogar primeiro uma bola vermelha, se a embolsa no buraco (outra bola vermelha), depois deve jogar uma bola colorida (vermelha não), se a tacada for bem-sucedida deve jogar uma bola vermelha, e assim sucessivamente. Se enfiar uma bola vermelha legalmente então ganha 1 ponto; cada bola colorida tem um valor diferente: amarela-2, verde-3, castanha-4, azul-5, rosa-6, preta-7. Se não houver mais bolas vermelhas na mesa, deve-se jogar primeiro a bola colorida de menor valor.";

		// Spanish
		translations[5] = @"Para tirar, arrastre la bola blanca y suelte el ratón. Verá una línea que indica la dirección y la fuerza del disparo. Es posible mover el cursor fuera de la ventana para conseguir la fuerza suficiente si es necesario. Para tirar con efecto utilice la bola de prueba que aparece en la parte inferior de la ventana. El punto rojo representa el punto de impacto en la bola blanca cuando se mira desde la perspectiva del tirador. Antes de la tirada, pulse dentro de la bola blanca para posicionar el punto rojo, o utilice las teclas de dirección con la tecla de control. Cuando la bola de prueba es amarilla, estará realizando un tiro de Massé, lo que significa que la perspectiva será ahora desde la parte superior. También puede usar los siguientes comandos con su teclado:

Teclas de dirección: Rotar la cámara
""L"" de Línea: Cambia el ancho de línea tiro
Tecla Esc: Cancela la tirada actual
Barra espaciadora: Detiene las bolas en el modo práctica
""M"" de Massé: perspectiva superior para tiros de Massé
""B"" de Regresar: Rebobina el juego una tirada en el modo práctica
""N"" de Números: Gira las bolas para mostrar sus números
""C"" Cámara: Cambia el objetivo de la cámara

Bola Nueve es un juego que consiste en que la bola blanca golpee las bolas numeradas (del 1 al 9) en orden, hasta que la bola número 9 se introduzca en el agujero. Una tirada es válida si la bola que se golpea es la más baja de la mesa. Si un jugador mete una bola, que no sea la bola número 9, mediante una tirada válida, podrá seguir tirando, y continuar así hasta que no meta la bola (fallo), cometa una falta (cuando cuele la bola blanca), o gane el juego colando la bola número 9. Después de un fallo, el nuevo jugador debe tirar desde la posición que dejo el jugador anterior, en cambio, después de una falta, el nuevo jugador colocará la bola blanca para realizar la tirada desde cualquier lugar de la mesa.

Bola Ocho es un juego que consiste en que la bola blanca golpee las bolas numeradas. Durante el juego, a cada jugador se le asigna un grupo de 7 bolas, ya sean lisas (numeradas del 1 al 7) o rayadas (numeradas del 9 al 15). Cuando un jugador mete todas sus bolas, tiene derecho a meter la bola número 8, pero antes de realizar la última tirada, el jugador tiene que saber en qué agujero tiene que meter dicha bola. Un tiro válido se produce cuando la bola blanca golpea una bola que sea del grupo del jugador (lisas o rayadas). Si el tiro es válido y el jugador mete una bola de su grupo, podrá tirar otra vez. Si no es así, el nuevo jugador debe tirar desde la posición que dejo el jugador anterior. Si se comete una falta, el nuevo jugador colocará la bola blanca para realizar la tirada desde cualquier lugar de la mesa.

El billar de tres bolas, billar francés o billar de carambola. El objetivo del juego es golpear con una bola blanca o amarilla las otras dos bolas en una sola tirada. Esto se conoce como Carambola en español. En las partidas multijugador, se seguirá tirando siempre que se haga una carambola, y el ganador será el que más carambolas acumule.

Straight Pool es un juego muy conocido. El jugador debe elegir una bola y un agujero antes de tirar. El jugador es premiado con un punto por cada bola elegida correctamente y si ésta es introducida en el agujero elegido tras una tirada válida. Se permite que el jugador continúe tirando hasta que comenta una falta o no introduzca la bola elegida en el agujero. Después de meter la última bola que queda en la mesa, se vuelven a colocar las 15 bolas en la mesa como antes y el mismo jugador continúa la partida. El jugador que sume un total de puntos predeterminado antes que el oponente gana el juego.

El objetivo del Snooker es meter las bolas legalmente de acuerdo con las reglas y conseguir un mayor número de puntos que el adversario. Cada jugador tiene que jugar primeramente con las bolas rojas, y una vez meta una de estas, entonces tendrá que colar una bola que no sea de color rojo, si lo consigue, tendrá que colar de nuevo una bola roja, y así sucesivamente. Las bolas rojas valen 1 punto y las demás tienen valores diferentes: amarillo-2, verde-3, marrón-4, azul-5, rosa-6, negro-7. Si no quedan bolas rojas en la mesa, entonces la bola de menor valor pasará a ocupar su posición en el juego.";

		// Russian
		translations[6] = @"Для удара потяните мышью от белого шара (шара битка) и отпустите кнопку. При этом вы увидите линию, которая отображает направление и силу удара. Если это необходимо, для более сильного удара вы можете отвести курсор за пределы окна. Для того чтобы закрутить шар, используйте изображение шара внизу окна. Красная точка на нем указывает место соприкосновения кия с шаром при ударе, так как если бы вы смотрели на него со стороны игрока. Перемещайте точку перед ударом в нужное вам место с помощью мыши или же клавишами стрелок на клавиатуре с зажатой кнопкой «Ctrl». Когда шар с точкой становится желтым, то это означает, что вы собираетесь сделать удар массе, т.е. точка удара лежит в верхней полусфере шара, так как если бы вы смотрели на него сверху вниз. Также для управления вы можете использовать следующие клавиши на клавиатуре:

Клавиши стрелок: Поворот камеры
""L"" - Линия: Изменение ширины линии удара
Кнопка Esc: Отмена текущего удара
Пробел: Остановка шаров в режиме практики
""M"" - Массе: Переключение на вид сверху для ударов массе
""B"" - Назад: Отмена одного удара в режиме практики
""N"" - Числа: Поворот всех шаров с целью демонстрации их номеров
""C"" - Камера: Переключение цели для камеры

«Девятка» («Пул-9») – игра девятью пронумерованными шарами, в которой нужно последовательно, начиная с наименьшего числа, положить в лузы шаром битком все шары на столе, заканчивая шаром с номером 9. При любом ударе биток должен коснуться вначале шара с наименьшим номером, однако шары не обязательно забивать по порядку номеров. Если при правильном ударе в лузу падает какой-либо шар, то игрок остается у стола и продолжает игру до тех пор, пока не совершит промах, не нарушит правила (например, забьет в лузу белый шар или же шар не с тем номером) или же одержит победу, положив в лузу шар с номером 9. Вступая в игру после промаха, партнер должен наносить удар исходя из сложившейся на столе позиции, однако после совершения его соперником какого-либо нарушения правил он имеет право играть с руки, установив шар биток в любом месте стола.

«Восьмерка» («Пул-8») – игра 15 пронумерованными и разбитыми на две группы (исключая шар под номером 8) шарами, в которой игроку нужно положить в лузы шаром битком все шары своей группы и закончить игру шаром под номером 8. Шары делятся на группы следующим образом: 7 шаров до 8-ки – группа цельных шаров, 7 шаров старше 8-ки – группа полосатых шаров. После того, как игрок положил в лузы все шары своей группы, он должен забить шар под номером 8, однако перед последним ударом он должен заказать лузу. При выполнении любого удара шар биток должен вначале коснуться шара своей группы. Если игрок в соответствии с правилами забивает шар своей группы в лузу, он остается за столом для следующего удара. Если же шар не был забит, то партнер должен произвести свой удар исходя из сложившейся на столе позиции, однако после совершения его соперником какого-либо нарушения правил он имеет право играть с руки, установив шар биток в любом месте стола.

«Тройка», «Французский бильярд» или «Карамболь». Цель игры – ударить один шар (белый или желтый) и при этом коснуться им двух других шаров. Такой удар называется по-испански «Carambola». В игре с соперниками вы продолжаете делать удары, пока делаете «карамболи», и выигрывает тот, кто сделает больше всего таких ударов.

Стрейт-пул является игрой с заказом ударов. Игрок перед ударом должен указать шар и лузу, в которую он ее будет забивать. Игрок получает очко только в том случае, если по правилам забивает указанный шар в заказанную лузу и имеет право делать следующий ход. Удар переходит к партнеру, если игрок не забивает указанный шар в заказанную лузу или же нарушает правила.  После того как последний шар положен в лузу, все 15 забитых шаров обратно выставляются на стол в виде пирамиды. Игрок, который первым наберет заранее определенное количество очков, считается победителем.

Цель игры в Снукер заключается в том, чтобы согласно правилам забивать в лузы шары и набирать, таким образом, большее чем у партнера количество очков. Каждый игрок должен сначала попытаться забить красный шар, затем, если этот или другой красный шар уже забиты, он должен забить не красный шар (цветной), затем опять красный и так далее.  Забитый по правилам красный шар приносит игроку 1 очко, желтый шар – 2 очка, зеленый – 3, коричневый – 4, синий – 5, розовый – 6, черный – 7. Если на столе больше нет красных шаров, в первую очередь должен забиваться шар, за который дается меньшее количество очков.";

		// Japanese
		translations[7] = @"球を打つには、白球（手球）を打ちたい方向と反対の方向にドラッグして、マウスを放します。方向とショットの強さを示すを表す線が見えます。必要なときには、ウィンドウの外までカーソルを動かして、十分な強さを得ることもできます。スピンをかけたショットを打つためには、ウィンドウの下にあるサンプルボールを使ってください。赤い点は、打つ人から見た時の手球を打つ点を示しています。各ショットの前にサンプルボールの中で赤い点を、ドラッグするか、コントロール・キーを押しながら矢印キーで動かしてください。サンプルボールが黄色いときには、マッセ・スピンで打とうとしていることを示しており、打つ点を上から見た時の場所が示されています。キーボードを使った以下の方法でも操作することができます。：

矢印キー：カメラを回転させる
""Lキー"" 線: ショットの線の幅を切り替える
Escキー: 現在のショットを注意する
スペースバー：練習モードの時にボールを止める
""Mキー""マッセ：マッセショット用に上からの視点に切り替える
""Bキー"" 戻る：練習モードで１つ前のショットに戻る
""Nキー"" 数字：ボールを回転させて、数字を表示する
""Cキー"" カメラ：カメラが写す対象を切り替える

ナインボールでは、手球を打ち、球の数字の順番に当て、最後に９番の球をポケットに落とします。最初に当たった球がテーブル上で最も小さな数字の球であったときに、正当なショットとして認められます。正当なショットで９番以外の球をポケットに入れたときには、もう１度球を打つことができ、正当なショットでどの球もポケットに入らないとき（ミス）やファールを犯したとき（白球をポケットに入れる）、または９番の球をポケットに入れてゲームに勝つまで続きます。ミスの後には、前のプレーヤーが残した場所から次のプレイヤーが打たなければなりませんが、ファールの後は、次のプレイヤーは、白球をテーブル上の好きな所に置いて打つことができます。

エイトボールでは、手球を打って、数字の書いてある球に当てます。ゲームの間、各プレイヤーは、ソリッド（７以下）かストライプ（９以上）のどちらかのグループに属する７つの球を狙います。プレイヤーが自分の球をすべて落としたら、８番の球を狙う権利を得ますが、最後のショットの前にどのポケットに入れるか指定しなければなりません。最初に当たった球が自分のグループの球であれば、正当なショットとして認められます。正当なショットで自分のグループの球を１つでもポケットに入れたときには、もう１度球を打つことができます。自分のグループの球が１つもポケットに入らなかったときには、前のプレーヤーが残した場所から次のプレイヤーが打たなければなりませんが、正当ではないショットの後は、次のプレイヤーは、白球をテーブル上の好きな所に置いて打つことができます。

スリーボール・ビリヤード、フレンチ・ビリヤード、キャロム・ビリヤード。このゲームの狙いは、１つのボール（白または黄）を打ち、１つのショットで他の２つのボールに当てることで、これをスペイン語で""カランボーラ（carambola）"" と呼びます。複数人で行うゲームの場合、カランボーラを続けられる間は打ち続けることができ、合計で最も多くのカランボーラを打った人が勝者となります。

ストレートプールは、指定制のゲームです。プレイヤーは打つ前にボールやポケットを指定します。正当なショットで正しく指定した球をポケットに入れれば１点になり、指定した球がポケットに入らない場合やファールを犯した場合まで、自分の順番を続けることができます。テーブル上の最後の球がポケットに入った後には、すべての球が最初と同じように並べられ、同じプレイヤーの順番が続きます。敵より先に決められた合計得点を取ったプレイヤーがゲームの勝者になります。

スヌーカーの狙いは、ルールに従って正当にボールをポケットに入れ、敵よりも多くの点数を得ることです。各プレイヤーはまず赤い球を入れなければならず、赤い球をポケットに入れたら（最初の赤い球に限らず）、次に赤以外の色の球（カラーボール）を狙い、それが成功したら再び赤い球、と続けていきます。正当にポケットに入れられた赤い球は１点になり、カラーボールにはそれぞれ異なる点数が与えられ、黄色ー２点、緑ー３点、茶色ー４点、青ー５点、ピンクー６点、黒ー７点となります。テーブル上に赤い球が残っていない場合には、カラーボールの中で最も点数の低いものを最初に入れなくてはなりません。";

		// Simpfile Chinese
		translations[8] = @"鼠标按着白球（母球）并往后拉开时，你就会看到一条标识球的方向和力道的线条，放开鼠标就能击球。如有需要，你还能把光标拉到银幕外以获得更大的力道。要打出旋转球时，把鼠标移到银幕下方的样品球。球上的红点是球手视角中球杆击球的点。鼠标按着红点移动，或同时按着control和方向键以改变击球点。当样品球变成黄色时，表示你会打出弧线球，击球点是由上往下打出。你也能够使用键盘操作：

方向键：转动镜头
""L""线路：切换击球线路的宽度
Esc 键：退出现有镜头
空白键：停止移动（练习模式）
""M""弧线球：击球点是由上往下打出
""B""回复：回到上一局（练习模式）
""N""数字：转动桌球显示号码
""C""镜头：切换镜头目标 

9球的打法是以母球撞击印有号码的子球，直到9号球入袋。玩家的第一杆必须是用母球，先撞击台面上号码最小的子球。只要不是9号球入袋，玩家就可以继续击球，直到全部球入袋，或是直到犯规（白球入袋），或是9号球入袋并赢得比赛。玩家若是犯下失误，对手必须从上一位玩家母球的最后位置发球；若是犯规，对手则可在球桌的任意一处发球。

8球的打法是以母球撞击印有号码的子球。玩家个别被分配7颗子球，即小花球（8号以下）或大花球（8号以上）。玩家将自己的七颗子球全都打入袋中后，才能将8号球入袋，但是在最后一杆之前，玩家必须指定8号球入袋的袋口。玩家第一杆击中的子球，必须是被分配的子球。若玩家的子球至少一颗入袋，就可继续击球。若无子球入袋，下一位玩家就必须从母球的最后位置发球。无效发球（例如犯规）的情况下，下一位玩家则可在球桌的任意一处发球。

三球竞赛，也叫法式桌球或称开仑。比赛的目标就是用一颗球（白或黄）撞击其他两颗球，在西班牙语中称""carambola""。在竞赛中，玩家只要能够用一颗球撞击其他两颗子球，就能继续击球入袋，得分最高者获胜。

14-1是一种指定口袋的比赛。发球前，玩家必须指定目标球和口袋，当目标球进入指定口袋时，玩家就可以得到1分并继续发球。若是目标球没有进入指定口袋，或玩家犯规，则轮到对手发球。当所有的桌球入袋后，十五颗子球将重新排列以进行下一轮比赛。哪位玩家最先获得预先指定的目标分数，他就是整场比赛的赢家。

斯诺克的打法，是玩家依据斯诺克规则击球，获得比对手更高的分数。每位玩家都必须先将一颗红球入袋，才能将其他颜色的子球入袋。若其他颜色的子球成功入袋，下一颗球就轮到红球，以此类推。红球入袋可获一分，其他不同颜色的子球有不同的分数：黄球两分、绿球三分、褐球四分、蓝球五分、粉红球六分、黑球七分。如果球桌上已经没有任何红球，那么玩家只能先将桌面上分数最低的子球入袋。";

		// Korean
		translations[9] = @"공을 치려면 하얀색 공 (큐볼)을 마우스로 뒤로 끌어 당긴후 놓습니다. 샷의 방향과 세기를 알려주는 선을 볼 수 있습니다. 필요하다면 커서를 윈도우 화면 밖으로 움직여 충분한 세기를 만들어 낼 수도 있습니다. 회전샷 (또는 영어)을 구사하려면 윈도우 화면 아래에 있는 샘플공을 사용하면 됩니다. 빨간점은 공을 치는 사람의 시각으로 볼때 큐볼에 주는 타격점을 말합니다. 매번 공을 치기 전에 샘플공에 있는 빨간 점을 마우스로 움직이거나 컨트롤키와 방향키를 함께 써도 됩니다. 샘플공이 노란색이면 맛세이 샷을 구사하는 것으로 타점이 위에서 아래로 내려다보게 됩니다. 키보드를 이용해서 명령어를 구사할 수도 있습니다:

방향키: 카메라를 회전합니다
""L"" 라인: 타격선의 폭을 조정합니다
Esc 키: 현재 샷을 취소합니다
스페이스바: 연습 모드에서 공을 정지시킵니다
""M"" 맛세이: 맛세이 샷용 시점 전환
""B"" Back: 연습모드에서 샷을 한차례 되돌립니다
""N"" 숫자키: 공을 돌려 해당 숫자를 보여줍니다
""C"" 카메라: 카메라 타겟을 조정합니다

나인볼은 큐볼로 숫자로 된 공을 순서대로 쳐서 9번 공이 들어갈때까지 게임을 진행합니다. 첫번째로 넣는 공은 테이블에서 가장 낮은 숫자의 공이어야 합니다. 9번 공 이외의 다른 공을 넣는 경우 계속 플레이를 진행하며, 공이 들어가지 않거나 (미스) 파울을 하거나 (흰색 큐볼을 넣는 경우), 마지막에 9번 공을 넣어 우승할 때까지 합니다. 미스를 하면, 이전 플레이어에 의해 공이 멈춰진 자리에서 다음 플레이어가 진행해야 하며, 파울을 한 경우, 다음 플레이어는 테이블 어디곳이든 편한 곳에 큐볼을 넣고 시작합니다.

에잇볼은 큐볼로 숫자로 된 공을 치면서 게임을 진행합니다. 각 플레이어는 7개의 공을 지정받는데 색깔공 (7 이하) 또는 줄무늬공(9 이상)을 받습니다. 플레이어가 자신의 공을 모두 넣으면 8번 공을 넣을 수 있는 자격이 주어지며, 8번 공을 넣기 전에 어느 구멍으로 넣을 것인지를 지정해야 합니다. 자신에게 배정된 공을 넣으면 정상적인 샷으로 인정됩니다. 번호와 상관없이 배정된 공 중에서 아무거나 넣는한 다음샷을 진행할 수 있습니다. 자신의 공을 넣지 못한 경우, 이전 플레이어에 의해 공이 멈춰진 자리에서 다음 플레이어가 진행해야 합니다. 파울이 발생한 경우, 다음 플레이어는 테이블 어디곳이든 편한 곳에 큐볼을 넣고 시작합니다.

쓰리볼 당구, 프랑스식 당구 또는 캐롬 당구. 이 게임의 목적은 한개의 공 (흰색 또는 노란색)으로 한번에 다른 두개의 공을 맞추는 것이며, 이를 스페인어로 ""까람볼라"" 라고 부릅니다. 여러명이 게임을 할때, 까람볼라는 만들어내는 한 계속 공을 칠 수 있으며, 까람볼라를 가장 많이 연속적으로 치는 사람이 우승자가 됩니다. 

스트레이트 풀은 지정 게임입니다. 플레이어는 공을 치기전에 어떤 공을 어떤 구멍에 넣을 것인지 지정해야 합니다. 정확하게 지정하여 성공할때마다 1점을 받게되며, 지정한 공을 넣지 못하거나 파울을 범할때까지 계속할 수 있습니다. 테이블에 있는 마지막까지 남은 공을 모두 넣으면 들어간 공 15개를 모두 이전처럼 다시 쌓고 동일 플레이어가 계속 게임을 진행합니다. 미리 지정한 점수를 먼저 달성하는 플레이어가 게임에서 승리합니다. 

스누커의 목표는 정해진 규칙에 따라 공을 넣어 상대방보다 더 높은 점수를 받는 것입니다. 각 플레이어는 빨간공부터 진행을 시작해야 하며, 그 빨간공을 넣고나면 (또는 다른 빨간공), 다른 색깔공을 넣고, 성공하면 다시 빨간 공을 넣는 방식으로 진행합니다. 정상적으로 들어간 빨간공마다 1점을 획득하며 다른 색깔 공은 각각 점수가 다릅니다: 노랑-2, 녹색-3, 갈색-4, 파랑-5, 분홍-6, 검정-7. 테이블위에 빨간 공이 모두 들어가면 다른 색깔 공 중에서 가장 점수가 낮은 공을 넣어야 합니다.";

		// Arabic
		translations[10] = ArabicFixer.Fix("لضرب الكرة اسحب الماوس بعيداً عن الكرة البيضاء (الكرة الأساسية) ثم اتركه. سترى خطاً يشير إلى الاتجاه وقوة ضربتك. ويمكنك عند الضرورة تحريك المؤشر خارج النافذة للحصول على القوة الكافية. وللضرب مع الالتفاف (أو إنجليش) استخدم كرة التدريب في أسفل النافذة. تشير النقطة الحمراء إلى نقطة التأثير على الكرة الأساسية عند النظر إليها من مكان اللاعب. اسحب النقطة الحمراء التي على كرة التدريب في كل ضربة أو استخدم مفاتيح الأسهم في لوحة التحكّم. وعندما تصبح كرة التدريب صفراء فستقوم عندها بضربة ماسي (Masse shot) وهذا يعني أن نقطة التأثير الآن أصبحت من الوجهة العلوية. كما يمكنك أيضاً استخدام الأوامر التالية باستخدام لوحة المفاتيح: مفاتيح الأسهم: لتدوير الكاميرا "+ "\n" + "\"L\" الخط: إظهار عرض خط الضربة مفتاح "+ "\n" + "Esc: لإلغاء الضربة الحالية "+ "\n" + "المسافة Space: لإيقاف الكرة في وضع التدريب"+ "\n"+"\"M\"  ماسي: المنظور العلوي لضربة ماسي "+ "\n" + "\"B\"  الرجوع: إرجاع اللعبة ضربة واحدة في وضع التدريب "+ "\n" + "\"N\"  الأرقام: تدوير الكرة لرؤية رقمها “"+ "\n" + "\"C\"  الكاميرا: إظهار هدف الكاميرا") + "\n\n " + ArabicFixer.Fix("يتم لعب التسع-كرات عن طريق ضرب الكرة الأساسية واصطدامها بالكرات المرقمة بالترتيب حتى يتم إدخال الكرة رقم 9 في الجيب. وتتم الضربة القانونية عندما يتم ضرب الكرة الأقل عدداً على الطاولة. وإذا قام اللاعب بإدخال أي كرة في الجيب غير الكرة رقم 9 بضربة قانونية فإن دوره يستمر لمرة أخرى ويستمر حتى يتوقف عن إدخال الكرة في الجيب بعد ضربة قانونية (تضييع) أو ارتكاب خطأ (إدخال الكرة البيضاء في الجيب) أو الفوز في اللعبة بعد إدخال الكرة رقم 9 في الجيب. وبعد التضييع فإن اللاعب التالي يجب أن يضرب الكرة من الموقع الذي ترك فيه اللاعب الآخر الكرة، وبعد كل خطأ فإن اللاعب التالي يبدأ بالكرة الأساسية في يده ويضعها أينما يريد.") + "\n\n " + ArabicFixer.Fix("يتم لعب الثمانية-كرات عن طريق ضرب الكرة الأساسية واصطدامها بالكرات المرقمة. وخلال اللعبة يتم تخصيص مجموعة من 7 كرات لكل لاعب، إما الألوان السادة (تحت 8) أو الألوان المخططة (فوق 8). فعندما يقوم اللاعب بإدخال كافة كراته في الجيب يجب عليه بعدها إدخال الكرة رقم 8 في الجيب، ولكن قبل هذه الضربة الأخيرة يجب على اللاعب أن يحدد الجيب. وتكون الضربة قانونية عندما يتم ضرب أول كرة وتكون من مجموعة اللاعب. وإذا قام اللاعب بإدخال كرة واحدة على الأقل في الجيب بضربة قانونية فإن دوره يستمر. وإذا لم يتم إدخال كرات من المجموعة فإنه يجب على اللاعب التالي البدء من الموقع الذي ترك فيه اللاعب الآخر الكرة. وبعد الضربة الغير قانونية (خطأ) فيمكن للاعب التالي أن يبدأ بالكرة الأساسية في يده ويضعها أينما يريد.") + "\n\n " + ArabicFixer.Fix("وبالنسبة لبلياردو الثلاث كرات أو البلياردو الفرنسي أو ببيليارد الكاروم (الكرة الحمراء). فإن الهدف من اللعبة هو ضرب كرة واحدة (بيضاء أو صفراء) وضرب الكرتين الآخرتين بها بضربة واحدة، ويسمى هذا باسم (كارامبولا) بالإسبانية. وبالنسبة للعبة التي فيها أكثر من لاعب فستستمر في الدور ما دمت تقوم بالكارامبولا، ويربح اللعبة اللاعب الذي يسجل أكبر عدد من الكرامبولا.") + "\n\n " + ArabicFixer.Fix("تعتبر لعبة السترايت بول تعتبر من ألعاب التحديد. حيث يجب أن يقوم اللاعب بتحديد كرة وجيب قبل الضرب. ويحصل اللاعب على نقطة عن كل كرة تم إدخالها في الجيب المحددين بضربة قانونية، ويسمح له بالاستمرار في الدور حتى يفشل في إدخال الكرة في الجيب المحددين أو ارتكاب خطأ. وبعد إدخال آخر كرة على الطاولة فإن جميع الكرات الـ 15 يتم تجميعهم ويقوم نفس اللاعب بالاستمرار. واللاعب الذي يصل النقاط المحددة مسبقاً قبل اللاعب الآخر فإنه يربح العبة.") + "\n\n " + ArabicFixer.Fix("الهدف من لعبة السنوكر هو إدخال الكرات في الجيب بطريقة قانونية بحسب القواعد لتسجيل عدد من النقاط أكثر من الخصم. ويجب كل لاعب البدء بالكرة الحمراء أولاً، فإذا تم إدخالها في الجيب (أو أي كرة حمراء أخرى) يتم بعدها باللعب بأي كرة أخرى غير حمراء (ملونة) فإذا تم تسجيلها بنجاح يتم اللعب بكرة حمراء وهكذا. يساوي إدخال كرة حمراء في الجيب نقطة واحدة بينما يكون لكل كرة ملونة أخرى قيمة مختلفة: الصفراء-2 والخضراء-3 والبنية-4 والزرقاء-5 والوردية-6 والسوداء-7. وإذا لم يتبقى هناك كرات حمراء على الطاولة فيجب البدء بالكرة الملونة التي لها أقل قيمة من النقاط.");

		// Hindi
		translations[11] = "मारने के \uF30Dलए, सफेद बॉल (\uF33Aयू बॉल) से दूर खींचें और माउस को छोड़ दें। आप एक रेखा देखेंगे जो आपके शॉट की \uF316दशा और श\uF316\uF33Aत को इंिगत करती है। यिद आव\uF357यक हो, तो पया\uF306\uF34Bत श\uF316\uF33Aत पाने के \uF30Dलए आप कस\uF306र को िवंडो से दूर ले जा सकते हैं। \uF31F\uF35Bपन (या अं\uF365ेजी) के साथ शूट करने के \uF30Dलए िवंडो से नीचे नमूना बॉल का उपयोग करें। जब शूटर के पिर\uF374े\uF35Dय से देखते हैं तब लाल िनशान \uF33Aयू बॉल पर \uF374भािवत िबंदु को दशा\uF306\uF306ता है। हर शॉट से पहले नमूना बॉल के भीतर लाल िनशान को खींचें, या कंट\uF30Aोल कुंजी के साथ एरो कुंजी का उपयोग करें। जब नमूना बॉल पीली है तब आप सामूिहक \uF31F\uF35Bपन के साथ मार रहे हैं, िजसका अथ\uF306 है िक \uF374भािवत िबंदु अब शीष\uF306 पिर\uF374े\uF35Dय से है। आप अपने कीबोड\uF306 के साथ िन\uF350न कमांड का भी उपयोग कर सकते हैं: "+ "\n\n"+
			"एरो कुंजी: कैमरा घुमाएँ"+ "\n"+
			"\"एल\" रेखा: मारक रेखा की चौड़ाई बदलें"+ "\n"+
			"ईएससी कुंजी: वत\uF306मान शॉट रद्द करती है"+ "\n"+
			"\uF35Bपेसबार: अ\uF34Fयास मोड पर बॉ\uF353स को रोकती है"+ "\n"+
			"\"एम\" सामूिहक: सामूिहक \uF555प से शॉट मारने के \uF30Dलए शीष\uF306 पिर\uF374े\uF35Dय"+ "\n"+
			"\"बी\" वापस: अ\uF34Fयास मोड पर गेम को एक शॉट पीछे ले जाती है"+ "\n"+
			"\"एन\" सं\uF33Bया: उनकी सं\uF33Bया िदखाने के \uF30Dलए गेंदें घुमाएँ"+ "\n"+
			"\"सी\" कैमरा: कैमरे के ल\uF35Dय को बदलता है"+ "\n"+
			"\n9-बॉल को सं\uF33Bया से अंिकत बॉल पर \uF33Aयू बॉल \uF493ॎरा मारते हुए इस खेल को सं\uF33Bया नौ से यु\uF33Aत बॉल के पॉकेट में जाने तक खेला जाता है। एक शॉट को तभी वैध माना जाता है जब टेबल पर सबसे िन\uF350न बॉल सबसे पहले टकराती है। अगर कोई िखलाड़ी वैध शॉट पर 9 को छोड़ कर िकसी भी बॉल को पॉकेट में डालता है, तो वह एक और शॉट के \uF30Dलए टेबल पर बना रहता है, और िकसी वैध शॉट (चूक) पर कोई भी बॉल पॉकेट में नहीं जाने, फ़ाउल करने (पॉकेट में सफेद बॉल) या 9-बॉल को पॉकेट में डालकर जीतने तक जारी रखता है। चूकने के बाद आने वाले िखलाड़ी को िपछले िखलाड़ी \uF493ॎरा छोड़ी ि\uF35Bथित से शॉट मारना चािहए, लेिकन फ़ाउल करने के बाद आने वाला िखलाड़ी हाथ में \uF33Aयू बॉल के साथ टेबल पर कहीं से भी शु\uF555 करता है।"+ "\n\n"+
			"8-बॉल को सं\uF33Bया से अंिकत बॉल पर \uF33Aयू बॉल \uF493ॎरा मारते हुए खेला जाता है। खेल के दौरान, \uF374\uF346येक िखलाड़ी को 7 बॉ\uF353स का एक समूह िदया जाता है, या तो सॉिलड (8 से नीचे) या ि\uF35Bट\uF30Aप (8 से ऊपर)। जब कोई िखलाड़ी अपनी सभी बॉ\uF353स को पॉकेट में डालता है, तो वह सं\uF33Bया 8 बॉल को पॉकेट में डालने का हकदार है, लेिकन उस अंितम शॉट से पहले िखलाड़ी को पॉकेट कॉल करनी होती है। एक वैध शॉट होता है जब िहट होने वाली पहली बॉल िखलाड़ी के खुद के समूह में से एक है। अगर एक िखलाड़ी अपने समूह में से िकसी वैध शॉट पर कम से कम एक बॉल को पॉकेट में डालता है, तो वह एक और शॉट के \uF30Dलए टेबल पर बना रहता है। अगर समूह बॉल में से िकसी को भी पॉकेट में नहीं डाला जाता है तो आने वाले िखलाड़ी को िपछले िखलाड़ी \uF493ॎरा छोड़ी गई जगह से शूट करना चािहए। एक अवैध शॉट (फ़ाउल पर) के बाद आने वाला िखलाड़ी हाथ में \uF33Aयू बॉल के साथ टेबल पर कहीं भी रख कर शु\uF555 कर सकता है।"+ "\n\n"+
			"\uF36Fी बॉ\uF353स िबिलयड\uF306्स, फ्रेंच िबिलयड\uF306्स या कैरम िबिलयड\uF306्स। खेल का ल\uF35Dय एक बॉल (सफेद या पीली) को मारना और एक ही शॉट में इसके साथ अ\uF34Aय दो बॉ\uF353स को िहट करना है इसे \uF35Bपेिनश में \"कैरमबोला\" कहा जाता है। एक म\uF353टी\uF34Bलेयर गेम में, आप तब तक शूट करते हैं जब तक एक कैरमबोला बनाते जाते हैं, और सबसे \uF33Fयादा कैरमबोला बनाने वाला िवजेता होता है।"+ "\n\n"+
			"\uF35Bट\uF30Aेट पूल एक नामांकन खेल है। िखलाड़ी को शूट करने से पहले एक बॉल और एक पॉकेट को नामांिकत करना होगा। िखलाड़ी को एक वैध \uF35Bट\uF30Aोक पर सही ढंग से नामांकन और बॉल को पॉकेट में डालने के \uF30Dलए एक अंक िदया जाता है और एक वैध \uF35Bट\uF30Aोक पर नािमत बॉल को पॉकेट के अंदर डालने में असफल रहने या फ़ाउल होने तक जारी रखने की अनुमित दी जाती है। टेबल पर अंितम शेष बॉल को पॉकेट में डालने के बाद पॉकेट के अंदर सभी 15 बॉ\uF353स को पहले जैसे ही रखा जाता है और वही िखलाड़ी जारी रखता है। जो िखलाड़ी िवरोधी से पहले गेम के \uF30Dलए पूव\uF306िनधा\uF306िरत अंकों के योग को \uF374ॎ\uF34Bत कर ले, वह गेम जीत लेता है।"+ "\n\n"+
			"\uF35Bनूकर का उद्दे\uF357य िनयमों के अनुसार वैध तरीके से बॉ\uF353स को पॉकेट में डालना और िवरोधी से बड़ी सं\uF33Bया \uF35Bकोर करना है। \uF374\uF346येक िखलाड़ी को सबसे पहले लाल बॉल को खेलना होता है, और पॉकेट में डालने पर (या िकसी अ\uF34Aय लाल बॉल), िफर एक गैर-लाल बॉल पर (रंगीन), यिद सफल हुए, एक लाल बॉल को, और इसी तरह से। वैध \uF555प से पॉकेट के अंदर डाली गई लाल बॉल एक \uF35Bकोर अंक के बराबर है, और \uF374\uF346येक रंगीन बॉल का एक अलग मू\uF353य है: पीली-2, हरी-3, भूरी-4, नीली-5, गुलाबी-6, काली-7। अगर टेबल पर कोई भी लाल बॉल वहाँ नहीं है, तो सबसे कम मू\uF353य के साथ रंगीन बॉल को सबसे पहले िहट करना होता है।";

		// Measuring happens after all texts are assigned, because each height is computed from the
		// finished string at index k.
		int k = 0;
		// Runs once per language entry: twelve times when langNames has twelve entries, or more if
		// it is longer.
		while (k < translations.Length)
		{
			// CalcHeight returns the pixel height the style needs for the content at a width of
			// 950; when the style wraps words, this grows with the number of wrapped lines. The
			// 950 matches the width of the content rect and the label in OnGUI, so the measured
			// height fits the drawn text. The int cast drops the fraction: 1532.6 becomes 1532.
			textheight[k] = (int)CustomTextBox.CalcHeight(new GUIContent(translations[k]), 950);
			// Moves to the next language index; the loop ends once k reaches translations.Length.
			k++;
		}
	}

	/// <summary>
	/// Runs once per frame, before that frame's OnGUI calls. It does work only on mobile, where the
	/// text is scrolled by dragging a finger instead of with the scrollbar.
	/// </summary>
	public virtual void Update()
	{
		// On desktop this whole block is skipped, so scrollViewVector is left to
		// GUI.BeginScrollView and textscroll keeps its last value.
		if (PlayIntroSound.isMobile)
		{
			// Input.touches returns the touches active this frame. Each one is looked at
			// separately, so two fingers dragging together add both of their movements.
			Touch[] touches = Input.touches;
			// Goes through all current touches. With no fingers down the loop body does not run,
			// but the offset is still written back after the loop.
			for (int i = 0; i < touches.Length; i++)
			{
				// Touch is a struct, so tch is a copy of this frame's data for one finger. Reading
				// from it does not affect input state.
				Touch tch = touches[i];
				// Only a finger that moved since the last frame adds to the scroll; Began,
				// Stationary, Ended and Canceled phases are ignored, so a tap without movement
				// scrolls nothing.
				if (tch.phase == TouchPhase.Moved)
				{
					// deltaPosition.y is how far the finger moved since the last frame, in screen
					// pixels. Unity's screen y grows upward, so dragging up gives a positive
					// delta, which raises the offset and moves the text up. For example, 200 plus
					// a 35-pixel upward drag gives 235.
					textscroll += tch.deltaPosition.y;
					// The upper limit is the measured content height of the selected language. For
					// example, with a height of 1800 and an offset of 1790, a 25-pixel drag gives
					// 1815, which is set back to 1800.
					if (textscroll > textheight[GUISettingss.defaultLanguage])
					{
						// Sets the offset to the limit instead of rejecting the move, so a long
						// drag past the end leaves the view at the limit.
						textscroll = textheight[GUISettingss.defaultLanguage];
					}
					// The lower limit stops the view from scrolling above the top of the content.
					// For example, 10 plus a 25-pixel downward drag (delta -25) gives -15, which
					// becomes 0.
					if (textscroll < 0)
					{
						// Pins the offset to the top, so dragging down further while already at
						// the top has no effect.
						textscroll = 0;
					}
				}
			}
			// Written once after all touches are handled, so the sum of this frame's moves applies
			// at once. Since OnGUI runs after Update in the same frame, the scroll view drawn this
			// frame uses this offset.
			scrollViewVector.y = textscroll;
		}
	}

	/// <summary>
	/// Unity can call this several times per frame, once per GUI event such as layout and repaint.
	/// Every step below, including the scaling and the style change, repeats on each call.
	/// </summary>
	public virtual void OnGUI()
	{
		// The scaled layout is used when the screen is narrower than GUISettingss.widthLimit, and
		// on any mobile device whatever its width. Wider desktop screens draw in plain pixels.
		if (Screen.width < GUISettingss.widthLimit || PlayIntroSound.isMobile)
		{
			// Builds a transform with no translation, an identity rotation (zero degrees about y)
			// and the same scale on x and y, equal to Screen.width / widthLimit. The 1f forces
			// float division. For example, with a widthLimit of 1000 and a 500-pixel-wide screen
			// the scale is 0.5, so a layout 1000 units wide fills the 500 pixels.
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width / GUISettingss.widthLimit, 1f * Screen.width / GUISettingss.widthLimit, 1));
			// Under that scale the screen is exactly widthLimit units wide, so the layout is sized
			// and centred for that width.
			maxwidth = GUISettingss.widthLimit;
			// Height in the same scaled units, found by keeping the screen's aspect ratio. For
			// example, with a widthLimit of 1000 on a 500 by 300 screen, 1000 * 300 / 500 gives
			// 600 units.
			maxheight = (GUISettingss.widthLimit * Screen.height) / Screen.width;
		}
		else
		{
			// Without scaling, one GUI unit is one screen pixel, so the drawing area is the screen
			// size itself.
			maxwidth = Screen.width;
			// Screen.height is used as is, matching the unscaled width above.
			maxheight = Screen.height;
		}

		// GUISettingss.defaultLanguage must be a valid index into translations. The same index
		// selects the height used for the content rect and the label below.
		instructions = translations[GUISettingss.defaultLanguage];

		// Set on each call, so the scroll view and its bars use skinrest no matter what skin other
		// scripts set earlier in the frame.
		GUI.skin = skinrest;

		// The view is 1000 by 440 units, centred in the drawing area. For example, in a 1000 by
		// 600 area it sits at x 0, y 80. The content is 950 wide and as tall as the measured text.
		// It scrolls vertically only when that height is greater than 440. The content is 50 units
		// narrower than the view, which leaves room for the vertical scrollbar. The returned
		// offset is stored so user scrolling carries over.
		scrollViewVector = GUI.BeginScrollView(new Rect(maxwidth/2 - 500, maxheight/2 - 220, 1000, 440), scrollViewVector, new Rect(0, 0, 950, textheight[GUISettingss.defaultLanguage]));

		// Index 10 is where Start places the Arabic text, so that text alone is aligned to the
		// top-right, matching right-to-left reading.
		if (GUISettingss.defaultLanguage == 10)
		{
			// Alignment moves the lines within the label's 950-unit width and does not change the
			// measured height.
			CustomTextBox.alignment = TextAnchor.UpperRight;
		}
		else
		{
			// The style is shared and keeps its last alignment. Setting it back here on each call
			// is what returns the other languages to left alignment after Arabic has been shown.
			CustomTextBox.alignment = TextAnchor.UpperLeft;
		}

		// The rect is in scroll-content coordinates, so (0, 0) is the top of the content, not of
		// the screen. It has the same size as the content rect, so the text fills the whole
		// scrollable area and scrolling shows the rest of it.
		GUI.Label(new Rect(0, 0, 950, textheight[GUISettingss.defaultLanguage]), instructions, CustomTextBox);

		// Closes the view opened by BeginScrollView. The two calls must pair up, and they do here
		// because the method has no early return between them.
		GUI.EndScrollView();
	}

	/// <summary>
	/// The body is empty, so calling this has no effect on the instructions view.
	/// </summary>
	public virtual void Main()
	{
	}
}
