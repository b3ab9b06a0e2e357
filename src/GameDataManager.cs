using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Mono.Data.Sqlite;

/// <summary>
/// The game's data: the quiz shipped as SQL text (Data/quiz.sql) is run into an in-memory SQLite
/// database on first use and read from there.
/// </summary>
public class GameDataManager
{
	private static GameDataManager _instance;
	private SqliteConnection connection;

	static GameDataManager()
	{
		// Mono.Data.Sqlite imports "sqlite3"; the system library is libsqlite3.so.0 on Debian.
		NativeLibrary.SetDllImportResolver(typeof(SqliteConnection).Assembly, (name, assembly, path) =>
		{
			IntPtr handle;
			return name == "sqlite3" && NativeLibrary.TryLoad("libsqlite3.so.0", out handle) ? handle : IntPtr.Zero;
		});
	}

	private GameDataManager()
	{
		Open();
	}

	public static GameDataManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new GameDataManager();
			return _instance;
		}
	}

	private SqliteConnection Open()
	{
		if (connection == null)
		{
			connection = new SqliteConnection("Data Source=:memory:");
			connection.Open();
			using (SqliteCommand command = connection.CreateCommand())
			{
				command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "quiz.sql"));
				command.ExecuteNonQuery();
			}
		}
		return connection;
	}

	public List<Question> GetQuizQuestions()
	{
		List<Question> questions = new List<Question>();
		using (SqliteCommand command = Open().CreateCommand())
		{
			command.CommandText = "SELECT question, right_answer, wrong_answer1, wrong_answer2 FROM quiz_questions ORDER BY id";
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					questions.Add(new Question(reader.GetString(0), reader.GetString(1), reader.GetString(2), reader.GetString(3)));
				}
			}
		}
		return questions;
	}

	/// <summary>
	/// Closes the database; the next query opens it again.
	/// </summary>
	public void CleanUp()
	{
		if (connection != null)
		{
			connection.Close();
			connection = null;
		}
	}
}
