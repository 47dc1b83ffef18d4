/*
 * Supplies the fixed texts for the Giphy notice and for the combined terms, privacy and imprint
 * screen. Every member is a static expression-bodied property, so each access rebuilds its string.
 * GiphyAgbHead reads Translator.Dic at that moment, so it follows the dictionary current at the
 * time of the read. AgbBody embeds both Giphy texts, so editing them also changes the long text.
 */
using TranslatorLibrary;

namespace LannoTia.Tools
{
    public class AppText
    {

        /// <summary>
        /// Prefixes the translated terms-of-service term with the service name, re-evaluated on
        /// every access.
        /// </summary>
        public static string GiphyAgbHead => "Giphy " + Translator.Dic.TermsOfService;
        /// <summary>
        /// Separates its two sentences with \r\n, the same line ending used throughout AgbBody.
        /// </summary>
        public static string GiphyBody => "The legal status of the use of Giphy.com is may not unambiguously outside the US.\r\nDisable Giphy if you not stay in the UnitedStates.";
        /// <summary>
        /// These are two short labels: one to switch Giphy off, one to accept.
        /// </summary>
        public static string GiphyFalse => "disable Giphies";
        public static string GiphyTrue => "OK";


        /// <summary>
        /// This is a fixed English heading, while the AgbBody text below is German.
        /// </summary>
        public static string AgbHead => "AGB / Dataprotection / Imprint";
        public static string AgbBody => "Rechte der Nutzer und Betroffenen\r\n" +
    "\r\n" +
    "Mit Blick auf die nachfolgend noch näher beschriebene Datenverarbeitung haben die Nutzer und Betroffenen das Recht\r\n" +
    "\r\n" +
    "auf Bestätigung, ob sie betreffende Daten verarbeitet werden, auf Auskunft über die verarbeiteten Daten, auf weitere Informationen über die Datenverarbeitung sowie auf Kopien der Daten (vgl. auch Art. 15 DSGVO);\r\n" +
    "auf Berichtigung oder Vervollständigung unrichtiger bzw. unvollständiger Daten (vgl. auch Art. 16 DSGVO);\r\n" +
    "auf unverzügliche Löschung der sie betreffenden Daten (vgl. auch Art. 17 DSGVO), oder, alternativ, soweit eine weitere Verarbeitung gemäß Art. 17 Abs. 3 DSGVO erforderlich ist, auf Einschränkung der Verarbeitung nach Maßgabe von Art. 18 DSGVO;\r\n" +
    "auf Erhalt der sie betreffenden und von ihnen bereitgestellten Daten und auf Übermittlung dieser Daten an andere Anbieter/Verantwortliche (vgl. auch Art. 20 DSGVO);\r\n" +
    "auf Beschwerde gegenüber der Aufsichtsbehörde, sofern sie der Ansicht sind, dass die sie betreffenden Daten durch den Anbieter unter Verstoß gegen datenschutzrechtliche Bestimmungen verarbeitet werden (vgl. auch Art. 77 DSGVO).\r\n" +
    "Darüber hinaus ist der Anbieter dazu verpflichtet, alle Empfänger, denen gegenüber Daten durch den Anbieter offengelegt worden sind, über jedwede Berichtigung oder Löschung von Daten oder die Einschränkung der Verarbeitung, die aufgrund der Artikel 16, 17 Abs. 1, 18 DSGVO erfolgt, zu unterrichten. Diese Verpflichtung besteht jedoch nicht, soweit diese Mitteilung unmöglich oder mit einem unverhältnismäßigen Aufwand verbunden ist. Unbeschadet dessen hat der Nutzer ein Recht auf Auskunft über diese Empfänger.\r\n" +
    "\r\n" +
    "Ebenfalls haben die Nutzer und Betroffenen nach Art. 21 DSGVO das Recht auf Widerspruch gegen die künftige Verarbeitung der sie betreffenden Daten, sofern die Daten durch den Anbieter nach Maßgabe von Art. 6 Abs. 1 lit. f) DSGVO verarbeitet werden. Insbesondere ist ein Widerspruch gegen die Datenverarbeitung zum Zwecke der Direktwerbung statthaft.\r\n" +
    "\r\n" +
    "\r\n" +
    "Haftung für Inhalte\r\n" +
    "Die Inhalte unserer App wurden mit größter Sorgfalt erstellt. Für die Richtigkeit, Vollständigkeit und Aktualität der Inhalte können wir jedoch keine Gewähr übernehmen. Als Diensteanbieter sind wir gemäß § 7 Abs.1 TMG für eigene Inhalte auf dieser App nach den allgemeinen Gesetzen verantwortlich. Nach §§ 8 bis 10 TMG sind wir als Diensteanbieter jedoch nicht verpflichtet, übermittelte oder gespeicherte fremde Informationen zu überwachen oder nach Umständen zu forschen, die auf eine rechtswidrige Tätigkeit hinweisen. Verpflichtungen zur Entfernung oder Sperrung der Nutzung von Informationen nach den allgemeinen Gesetzen bleiben hiervon unberührt. Eine diesbezügliche Haftung ist jedoch erst ab dem Zeitpunkt der Kenntnis einer konkreten Rechtsverletzung möglich. Bei Bekanntwerden von entsprechenden Rechtsverletzungen werden wir diese Inhalte umgehend entfernen. Unsere App übernimmt Inhalte von wikipedia.org und RSS-Feeds von news.google.com wir übernehmen keinerlei Haftung für die übernommen Inhalte, diese spiegeln nicht unsere Meinung wieder.\r\n" +
    "Der Autor übernimmt keinerlei Gewähr für die Aktualität, Korrektheit, Vollständigkeit oder Qualität der bereitgestellten Informationen. Haftungsansprüche gegen den Betreiber, welche sich auf Schäden materieller oder ideeller Art beziehen, die durch die Nutzung oder Nichtnutzung der dargebotenen Informationen bzw. durch die Nutzung fehlerhafter und unvollständiger Informationen verursacht wurden, sind grundsätzlich ausgeschlossen, sofern Seiten des Autors kein nachweislich vorsätzliches oder grob fahrlässiges Verschulden vorliegt.\r\n" +
    "Der Betreiber behält es sich ausdrücklich vor, Teile der Das gesamte Angebot ohne gesonderte Ankündigung zu verändern, zu ergänzen, zu löschen oder die Veröffentlichung zeitweise oder endgültig einzustellen.\r\n" +
    "Der Anbieter distanziert sich ausdrücklich von allen Inhalten von Drittanbietern. Auf Nachfrage prüft der Ersteller dieser App jeden Kommentar auf eventuelle Verstöße gegen geltende Gesetze, ggf. erneut.\r\n" +
    " \r\n" +
    "\r\n" +
    "Haftung für Links\r\n" +
    "Unser Angebot enthält Links zu externen WebSeiten Dritter, auf deren Inhalte wir keinen Einfluss haben. Deshalb können wir für diese fremden Inhalte auch keine Gewähr übernehmen. Für die Inhalte der verlinkten Seiten ist stets der jeweilige Anbieter oder Betreiber der Seiten verantwortlich. Eine permanente inhaltliche Kontrolle der verlinkten Seiten ist jedoch ohne konkrete Anhaltspunkte einer Rechtsverletzung nicht zumutbar. Bei Bekanntwerden von Rechtsverletzungen werden wir derartige Links umgehend entfernen.\r\n" +
    " \r\n" +
    "\r\n" +
    "Urheberrecht\r\n" +
    "Die durch die App erstellten Inhalte und Werke in dieser App unterliegen dem deutschen Urheberrecht. Die Vervielfältigung, Bearbeitung, Verbreitung und jede Art der Verwertung außerhalb der Grenzen des Urheberrechtes bedürfen der schriftlichen Zustimmung des jeweiligen Autors bzw. Erstellers. Downloads und Kopien Inhalter dieser App sind nur für den privaten, nicht kommerziellen Gebrauch gestattet. Soweit die Inhalte auf dieser Seite nicht vom Betreiber erstellt wurden, werden die Urheberrechte Dritter beachtet. Insbesondere werden Inhalte Dritter als solche gekennzeichnet. Sollten Sie trotzdem auf eine Urheberrechtsverletzung aufmerksam werden, bitten wir um einen entsprechenden Hinweis. Bei Bekanntwerden von Rechtsverletzungen werden wir derartige Inhalte umgehend entfernen. Im Speziellen liegen alle Rechte auf die Badge-Grafiken von Android, Google, Apple und Windows, bei dem Anbieter ihres Stores und nicht bei uns.\r\n" +
    " \r\n" +
    "\r\n" +
    "Beiträge aus Google News\r\n" +
    "Diese App kann RSS Feeds aus Google News nutzen.\r\n" +
    "„https://news.google.com/“\r\n" +
    " \r\n" +
    "\r\n" +
    "Artikel aus der Wikipedia\r\n" +
    "Als solche gekennzeichnete Artikel basieren auf Artikeln aus der freien Enzyklopädie Wikipedia und steht unter der Doppellizenz GNU-Lizenz für freie Dokumentation und Creative Commons CC-BY-SA 3.0 Unported. In der Wikipedia ist eine Liste der Autoren verfügbar.\r\n" +
    "„http://creativecommons.org/licenses/by-sa/3.0/“\r\n" +
    "„https://www.wikipedia.org/“\r\n" +
    " \r\n" +
    "\r\n" +
    "Datenschutz\r\n" +
    "Die Nutzung unserer App ist in der Regel ohne Angabe personenbezogener Daten möglich. Soweit auf unseren App personenbezogene Daten (beispielsweise Name, Anschrift oder eMail-Adressen) erhoben werden, erfolgt dies, soweit möglich, stets auf freiwilliger Basis. Diese Daten werden ohne Ihre ausdrückliche Zustimmung nicht an Dritte weitergegeben.\r\n" +
    "Wir weisen darauf hin, dass die Datenübertragung im Internet (z.B. bei der Kommunikation per E-Mail) Sicherheitslücken aufweisen kann. Ein lückenloser Schutz der Daten vor dem Zugriff durch Dritte ist nicht möglich.\r\n" +
    "Der Nutzung von im Rahmen der Impressumspflicht veröffentlichten Kontaktdaten durch Dritte zur Übersendung von nicht ausdrücklich angeforderter Werbung und Informationsmaterialien wird hiermit ausdrücklich widersprochen. Die Ersteller der App behalten sich ausdrücklich rechtliche Schritte im Falle der unverlangten Zusendung von Werbeinformationen, etwa durch Spam-Mails, vor.\r\n" +
    " \r\n" +
    "\r\n" +
    "Geltungsbereich\r\n" +
    "Diese Datenschutzerklärung klärt Nutzer über die Art, den Umfang und Zwecke der Erhebung und Verwendung personenbezogener Daten durch den verantwortlichen Anbieter (Max Mustermann, Beispielstraße 1 01234 Musterstadt, admin@provider.example) in dieser App (im folgenden “Angebot”) auf.\r\n" +
    "Die rechtlichen Grundlagen des Datenschutzes finden sich im Bundesdatenschutzgesetz (BDSG) und dem Telemediengesetz (TMG).\r\n" +
    " \r\n" +
    "\r\n" +
    "Kontaktaufnahme\r\n" +
    "Bei der Kontaktaufnahme mit dem Anbieter (zum Beispiel per Kontaktformular oder E-Mail) werden die Angaben des Nutzers zwecks Bearbeitung der Anfrage sowie für den Fall, dass Anschlussfragen entstehen, gespeichert.\r\n" +
    " \r\n" +
    "\r\n" +
    "Einbindung von Diensten und Inhalten Dritter.\r\n" +
    "Innerhalb dieses Angebotes werden Inhalte Dritter, wie zum Beispiel Videos von YouTube, Kartenmaterial von Google-Maps, RSS-Feeds (speziell Google-News) oder Grafiken von anderen WebSeiten eingebunden. Dies setzt immer voraus, dass die Anbieter dieser Inhalte (nachfolgend bezeichnet als „Dritt-Anbieter“) die IP-Adresse der Nutzer wahr nehmen. Denn ohne die IP-Adresse, könnten sie die Inhalte nicht an den Browser des jeweiligen Nutzers senden. Die IP-Adresse ist damit für die Darstellung dieser Inhalte erforderlich. Wir bemühen uns nur solche Inhalte zu verwenden, deren jeweilige Anbieter die IP-Adresse lediglich zur Auslieferung der Inhalte verwenden. Jedoch haben wir keinen Einfluss darauf, falls die Dritt-Anbieter die IP-Adresse z.B. für statistische Zwecke speichern. Soweit dies uns bekannt ist, klären wir die Nutzer darüber auf.\r\n" +
    " \r\n" +
    "\r\n" +
    "Amazon-Partnerprogramm\r\n" +
    "Diese App ist Teilnehmer oder bewirbt sich gerade als Teilnehmer des Partnerprogramms von Amazon EU, das zur Bereitstellung eines Mediums für Websites/Apps konzipiert wurde, mittels dessen durch die Platzierung von Werbeanzeigen und Links zu Amazon.co.uk, Amazon.de, de.BuyVIP.com, Amazon.fr, Amazon.it, it.BuyVIP.com, Amazon.es oder es.BuyVIP.com Werbekostenerstattung verdient werden kann. Amazon setzt Cookies ein, um die Herkunft der Bestellungen nachvollziehen zu können. Unter anderem kann Amazon erkennen, dass Sie den Partnerlink auf dieser Website geklickt haben. Weitere Informationen zur Datennutzung durch Amazon erhalten Sie in der Datenschutzerklärung des Unternehmens: http://www.amazon.de/gp/help/customer/display.html/ref=footer_privacy?ie=UTF8&nodeId=3312401\r\n" +
    " \r\n" +
    "\r\n" +
    "Widerruf, Änderungen, Berichtigungen und Aktualisierungen\r\n" +
    "Der Nutzer hat das Recht, auf Antrag unentgeltlich Auskunft zu erhalten über die personenbezogenen Daten, die über ihn gespeichert wurden. Zusätzlich hat der Nutzer das Recht auf Berichtigung unrichtiger Daten, Sperrung und Löschung seiner personenbezogenen Daten, soweit dem keine gesetzliche Aufbewahrungspflicht entgegensteht.\r\n" +
    " \r\n" +
    "\r\n" +
    "Rechtswirksamkeit dieses Haftungsausschlusses\r\n" +
    "Dieser Haftungsausschluss ist als Teil des Internetangebotes zu betrachten, von dem aus auf diese App verwiesen wurde. Sofern Teile oder einzelne Formulierungen dieses Textes der geltenden Rechtslage nicht, nicht mehr oder nicht vollständig entsprechen sollten, bleiben die übrigen Teile des Dokumentes in ihrem Inhalt und ihrer Gültigkeit davon unberührt.\r\n" +
    " \r\n" +
    "\r\n" +
    "Keine Abmahnung ohne sich vorher mit mir in Verbindung zu setzen.\r\n" +
    "Wenn der Inhalt oder die Aufmachung unserer App gegen fremde Rechte Dritter oder gesetzliche Bestimmungen verstößt, so wünschen wir eine entsprechende Nachricht ohne Kostennote. Vielen Dank! Wir werden die entsprechenden Grafiken, Tondokumente, Videosequenzen und Texte sofort löschen, falls zu Recht beanstandet.\r\n\r\n" + GiphyAgbHead + "\n\n" + GiphyBody

    + "\n\r\n\r\nVerantwortlicher Anbieter dieser App im datenschutzrechtlichen Sinne ist:\r\n" +
    "\r\n" +
    "Max Mustermann\r\n" +
    "Beispielstraße 1\r\n" +
    "01234 Musterstadt\r\n" +
    "Deutschland\r\n" +
    "Germany\r\n" +
    "\r\n" +
    "Telefon: +49 000 0000000\r\n" +
    "E-Mail: contact@app-provider.example\r\n" +
    "\r\n" +
    "Impressum:\r\n" +
    "\r\n" +
    "Max Mustermann\r\n" +
    "Beispielstraße 1\r\n" +
    "01234 Musterstadt\r\n" +
    "Deutschland\r\n" +
    "Germany\r\n" +
    "\r\n" +
    "Telefon: +49 000 0000000\r\n" +
    "E-Mail: contact@app-provider.example\r\n" +
    "\r\n" +
    "Umsatzsteuer-ID: DE000000000\r\n" +
    "Umsatzsteuer-Identifikationsnummer gemäß §27a Umsatzsteuergesetz\r\n";

    }
}
