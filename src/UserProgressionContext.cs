using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registrar de progresso do usuário. Inicialmente, baseado em PlayerPrefs.
/// </summary>
public class UserProgressionContext
{
	private const char ProgressionTokenSeparator = ';';
	private const char ProgressionComponentSeparator = '=';

	#region public interface

	// salva/carrega os contextos de configurações de usuário
	private const string NamePrefix = "UserProgression"; // prefixo gerador de nomes para contextos
	/// <summary>
	/// Used only when no last-loaded name is stored; it matches the first name AvailableContextName
	/// would produce.
	/// </summary>
	private const string DefaultName = NamePrefix + "0"; 
	private const char UserProgressionContextSeparator = ';';
	private const string KnownContextNamesKey = "UserProgressionContextNames";
	private const string LastLoadedContextKey = "LastLoadedUserProgressionContext";

	/// <summary>
	/// Cria um contexto de progresso com o nome informado e carrega seu progresso.
	/// </summary>
	/// <param name="name">Nome do contexto de progresso.</param>
	public UserProgressionContext(string name)
	{
		// Trim throws on a null name; the trimmed name is the PlayerPrefs key for this context's
		// scores.
		this.name = name.Trim();
		Load();
	}

	static private List<string> knownContextNames;
	/// <summary>
	/// Lista dos nomes do contexto de progresso salvos no jogo.
	/// </summary>
	static public List<string> KnownContextNames
	{
		get { 
			if (knownContextNames == null)
			{
				DeserializeKnownContextNames();
			}
			return knownContextNames;
		}
	}

	/// <summary>
	/// Retorna o contexto de progresso atual, que pode ser definido.
	/// Se o contexto atual não existir, um novo é criado.
	/// </summary>
	static public UserProgressionContext CurrentContext
	{
		get { 
			if (currentContext == null)
			{
				// Resolving the current context also persists its name at once, so a later run
				// reopens the same profile even before anything is saved.
				currentContext = new UserProgressionContext(LastLoadedContextName());
				SetLastLoadedContextName(currentContext.Name);
			}
			return currentContext;
		}
		set { 
			// Setting null throws here when Name is read, and leaves the field null.
			currentContext = value;
			SetLastLoadedContextName(currentContext.Name);
		}
	}
	static private UserProgressionContext currentContext;

	/// <summary>
	/// Contexto de progresso atual.
	/// </summary>
	public string Name
	{
		get { return name; }
	}
	string name;

	/// <summary>
	/// Provê acesso ao dictionary de melhores scores de cada nível.
	/// </summary>
	Dictionary<string, int> BestScores
	{
		get { 
			if (bestScores == null)
			{
				// Load replaces the dictionary, so any unsaved scores are discarded when it runs.
				Load();
			}
			return bestScores;
		}
	}
	Dictionary<string, int> bestScores;

	/// <summary>
	/// Retorna quantos níveis tem progresso registrado.
	/// </summary>
	public int NumberOfLevels
	{
		get { return BestScores.Count; }
	}

	/// <summary>
	/// Overall score registrado, caso existir. O tipado da propriedade
	/// pode ficar mais abstrato se necessário. Para compatibilidade retroativa,
	/// esta propriedade deve poder retornar zerado.
	/// </summary>
	public int OverallScore
	{
		get; set;
	}

	/// <summary>
	/// Computa o overall score com base nos best scores.
	/// </summary>
	public int ComputedOverallScore
	{
		get { 
			int aggregate = 0;
			// Sums with int arithmetic, so a very large total wraps around instead of failing.
			foreach (int levelBestScore in BestScores.Values)
			{
				aggregate += levelBestScore;
			}
			return aggregate;
		}
	}

	/// <summary>
	/// Retorna um nome de contexto de progresso disponível.
	/// </summary>
	/// <returns>String de nome de contexto de progresso disponível.</returns>
	static public string AvailableContextName()
	{
		// Probes UserProgression0, UserProgression1, ... and returns the first name with no stored
		// scores; a name listed as known but never saved can be returned again.
		int counter = 0;
		while (IsContextSerialized(NamePrefix + counter))
		{
			counter++;
		}
		return NamePrefix + counter;
	}

	/// <summary>
	/// Indica se um contexto de progresso está salvo
	/// no registrador de progresso da plataforma.
	/// </summary>
	/// <returns><c>true</c>, se contexto está serializado, <c>false</c> caso contrário.</returns>
	static public bool IsContextSerialized(string contextName)
	{
		return PlayerPrefs.HasKey(contextName);
	}

	/// <summary>
	/// Carrega o contexto de progresso a partir do registrador de progresso da plataforma.
	/// </summary>
	public void Load()
	{
		DeserializeFromPlayerPrefs();
	}

	/// <summary>
	/// Salva o contexto de progresso atual para o registrador de progresso da plataforma.
	/// </summary>
	public void Save()
	{
		SerializeToPlayerPrefs();
	}

	/// <summary>
	/// Apaga o progesso associado ao contexto atual do registrador de progresso da plataforma.
	/// </summary>
	public void Delete()
	{
		// apaga o key no registrador de preferências
		PlayerPrefs.DeleteKey(Name);

		// limpa os campos desse contexto
		Load();

		// apaga esse objeto do conjunto de contextos conhecidos do sistema
		RemoveFromKnownContextNames();
		// The known-names list is written back immediately so the deleted name does not reappear
		// after a restart.
		SerializeKnownContextNames();
	}

	/// <summary>
	/// Remove o contexto de progresso do conjunto de contextos conhecidos do sistema.
	/// </summary>
	private void RemoveFromKnownContextNames()
	{
		if (!KnownContextNames.Contains(Name))
		{
			return;
		}

		KnownContextNames.Remove(Name);
	}

	/// <summary>
	/// Carega o progesso salvo no registrador de progresso da plataforma.
	/// </summary>
	void DeserializeFromPlayerPrefs()
	{
		// cria um dicionário para guardar os scores de level
		bestScores = new Dictionary<string, int>();

		// se não tiver progresso salvo para o contexto de progresso, sai
		if (!IsContextSerialized(name))
		{
			return;
		}

		// carrega as (String) informações de progressão do usuário
		string objectiveProgressionString = PlayerPrefs.GetString(name);

		// separa as informações de objetivo a partir de ";"
		string[] objectiveProgressionTokens = objectiveProgressionString.Split(ProgressionTokenSeparators);

		// para cada objetivo, atualiza seu progresso no dicionário
		foreach (string objectiveProgressionToken in objectiveProgressionTokens)
		{
			LoadObjectiveWithToken(objectiveProgressionToken);
		}
	}

	/// <summary>
	/// Processa uma String contendo informações de progressão do
	/// objetivo de progressão do usuário.
	/// </summary>
	/// <param name="objectiveProgressionToken">String serializada que contém informações de progressão do objetivo.</param>
	void LoadObjectiveWithToken(string objectiveProgressionToken)
	{
		// separa as informações do objetivo a partir de "="
		string[] progressionComponents = objectiveProgressionToken.Split(ProgressionComponentSeparators);

		// se existem menos que 2 informações sobre o objetivo...
		// ou seja, o token é inválido, sai
		if (progressionComponents.Length < 2)
		{
			return;
		}

		// extrai o name do level
		string levelName = progressionComponents[(int)ProgressionComponents.LevelName].Trim();

		// se o level name for vazio, sai
		if (levelName == null || levelName.Equals(string.Empty))
		{
			return;
		}

		// tenta recuperar o score
		int bestScore = 0;
		// A missing or non-numeric score parses to 0, so a garbled token records the level with
		// score 0 rather than being skipped.
		int.TryParse(progressionComponents[(int)ProgressionComponents.BestScore].Trim(), out bestScore);

		// armazena o best score
		bestScores[levelName] = bestScore;
	}

	enum ProgressionComponents { LevelName, BestScore };
	static readonly char[] ProgressionTokenSeparators = new char[] { ProgressionTokenSeparator };
	static readonly char[] ProgressionComponentSeparators = new char[] { ProgressionComponentSeparator };

	/// <summary>
	/// Salva os objetivos e a definição de seu progresso no registrador de progresso da plataforma.
	/// </summary>
	void SerializeToPlayerPrefs()
	{
		// The name is registered before the scores are written, so every saved context appears in
		// KnownContextNames.
		AddToKnownContextNamesIfNeeded();
		SerializeKnownContextNames();

		string objectiveProgressionString = ObjectiveProgressionString();
		// An empty dictionary is stored as an empty string, which still counts as a saved context
		// for IsContextSerialized.
		PlayerPrefs.SetString(Name, objectiveProgressionString);

		// salva o player pref
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Adiciona o contexto de progresso no set aos contextos conhecidos.
	/// </summary>
	void AddToKnownContextNamesIfNeeded()
	{
		if (KnownContextNames.Contains(Name))
		{
			return;
		}

		KnownContextNames.Add(Name);
	}

	// constrói o string de serialização para os objetivos e seus progressos
	string ObjectiveProgressionString()
	{
		string result = string.Empty;
		foreach (KeyValuePair<string, int> pair in BestScores)
		{
			result += ObjectiveProgressionToken(pair.Key, pair.Value);
		}
		return result;
	}

	// constrói a String de serialização partindo do objetivo e seu progresso
	string ObjectiveProgressionToken(string objectiveUniqueId, int bestScore)
	{
		// Each token ends with ';', so "Level1" with 150 becomes "Level1=150;"; a level name
		// containing ';' or '=' would split differently when loaded back.
		return objectiveUniqueId + ProgressionComponentSeparator + bestScore + ProgressionTokenSeparator;
	}

	static void SerializeKnownContextNames()
	{
		string knownContextNamesString = string.Empty;
		foreach (string name in KnownContextNames)
		{
			// Names are joined with a trailing ';', e.g. "A;B;"; a name containing ';' would come
			// back as two names.
			knownContextNamesString += name + UserProgressionContextSeparator;
		}

		PlayerPrefs.SetString(KnownContextNamesKey, knownContextNamesString);

		// salva as preferências
		PlayerPrefs.Save();
	}
	
	static void DeserializeKnownContextNames()
	{
		// cria a array
		knownContextNames = new List<string>();

		// se não existe nenhum nome de contexto salvo, sai
		if (!PlayerPrefs.HasKey(KnownContextNamesKey))
		{
			return;
		}

		// pega o string de nome de contextos conhecidos
		string knownContextNamesString = PlayerPrefs.GetString(KnownContextNamesKey);

		// separa os nomes dos contextos
		string[] contextNames = knownContextNamesString.Split(UserProgressionContextSeparators);

		// adiciona os contextos ao conjunto
		foreach (string name in contextNames)
		{
			// verifica se o contexto não é um string vazio, o que ocorre caso
			// não exista nenhum contexto salvo ainda, o que é verdadeiro antes
			// até do primeiro save, por exemplo.
			if (!name.Trim().Equals(string.Empty))
			{
				knownContextNames.Add(name);
			}
		}
	}
	static readonly char[] UserProgressionContextSeparators = new char[] { UserProgressionContextSeparator };

	static string LastLoadedContextName()
	{
		if (!PlayerPrefs.HasKey(LastLoadedContextKey))
		{
			return DefaultName;
		}
		return PlayerPrefs.GetString(LastLoadedContextKey);
	}

	static void SetLastLoadedContextName(string name)
	{
		PlayerPrefs.SetString(LastLoadedContextKey, name);

		// salva as preferências
		PlayerPrefs.Save();
	}

	public int GetLevelBestScore(string levelName)
	{
		int bestScore;
		// A level with no recorded score reports 0.
		BestScores.TryGetValue(levelName, out bestScore);
		return bestScore;
	}

	/// <summary>
	/// Atualiza o best score contido no contexto de progresso para um nível, 
	/// caso o score fornecido ser melhor do que o armazenado no contexto.
	/// </summary>
	/// <param name="levelName">Nome do nível.</param>
	/// <param name="bestScore">Candidato a best score para o nível informado.</param>
	public void SetLevelBestScore(string levelName, int bestScore)
	{
		// não faz nada caso o score atual for piorar ou igual ao best score
		if (bestScore <= GetLevelBestScore(levelName))
		{
			return;
		}

		// atualiza o best score desse nível com o novo score
		BestScores[levelName] = bestScore;
		// Every improvement writes all scores and the known-names list to PlayerPrefs.
		Save();
	}

	#endregion
}
